/*
 * Gives each test its own temporary folder as current directory, creates the culture, version and
 * application singletons, and by default opens the connection. Dispose undoes this in reverse.
 * Because the current directory and the singletons belong to the whole process, the assembly turns
 * off xUnit's parallel test runs.
 */
using System;
using System.Globalization;
using System.IO;
using LORVORIX.MPE.Database;
using LORVORIX.MPE.Util;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LORVORIX.MPE.Tests
{
    // A fresh working folder for each test, where the programs' database file "\My Documents\MPE.cdb" lands,
    // with the singletons that the programs' start sets up.
    public class TestDatabase : IDisposable
    {
        public const string PATH = "\\My Documents\\MPE.cdb";

        /// <summary>
        /// The field initializer runs before the constructor body changes the current directory.
        /// </summary>
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly ConnectionSingleton connectionSingleton = new ConnectionSingleton();

        public TestDatabase(bool open = true)
        {
            Folder = Path.Combine(Path.GetTempPath(), "mpe-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            // A new CultureInfo built from the current LCID is writable, so its first day of the
            // week can be set to Monday.
            CultureInfo culture = new CultureInfo(CultureInfo.CurrentCulture.LCID, true);
            culture.DateTimeFormat.FirstDayOfWeek = DayOfWeek.Monday;
            new CultureInfoSingleton(culture);
            new VersionSingleton(new byte[56], "Test.key", true, "1.0.0", "EN");
            new ApplicationSingleton("MPE tests");
            // With open false the connection stays closed, and Dispose then skips Terminate.
            if (open)
            {
                connectionSingleton.Initialize();
            }
        }

        public string Folder { get; }

        public void Dispose()
        {
            if (connectionSingleton.Initialized)
            {
                connectionSingleton.Terminate();
            }
            // Restored before the delete, since Windows refuses to delete a process's current
            // directory.
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(Folder, true);
        }
    }
}
