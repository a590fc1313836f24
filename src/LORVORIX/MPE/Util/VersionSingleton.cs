/*
 * Keeps the edition data of the program in static fields that the constructor overwrites, so the
 * last instance built decides what every static getter returns, and none has a value before one is
 * built. Name joins version number and language, adding " (demo)" while the demo flag is set;
 * Register clears that flag after it stores a key.
 */
using System.IO;
using System.Reflection;

namespace LORVORIX.MPE.Util
{
	public class VersionSingleton
	{
		private static byte[] rpnKey;
		private static string keyFileName;
		private static bool demoVersion;
		private static string versionNumber;
		private static string language;

		public VersionSingleton(byte[] rpnKey, string keyFileName, bool demoVersion, string versionNumber, string language)
		{
			VersionSingleton.rpnKey = rpnKey;
			VersionSingleton.keyFileName = keyFileName;
			VersionSingleton.demoVersion = demoVersion;
			VersionSingleton.versionNumber = versionNumber;
			VersionSingleton.language = language;
		}

		public static bool DemoVersion
		{
			get { return demoVersion; }
		}

		public static string Name
		{
			get
			{
				if (demoVersion)
				{
					return "Version " + versionNumber + " " + language + " (demo)";
				}
				return "Version " + versionNumber + " " + language;
			}
		}

		public static byte[] RpnKey
		{
			get { return rpnKey; }
		}

		// Keeps a key that the registration check accepted in the key file that the start reads.
		public static void Register(string key)
		{
			// The key file lies in the folder of the running assembly, named by the file name
			// given to the constructor, and is overwritten if it already exists.
			StreamWriter streamWriter = new StreamWriter(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase) + "\\" + keyFileName);
			try
			{
				streamWriter.WriteLine(key);
			}
			finally
			{
				streamWriter.Close();
			}
			// A failed write throws before this line, so the program stays in demo mode.
			demoVersion = false;
		}
	}
}
