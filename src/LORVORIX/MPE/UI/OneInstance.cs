using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI
{
	// Keeps one running instance of a program: the main form of the first one owns a file that holds its process id.
	public class OneInstance
	{
		private string path;

		public OneInstance(Form form)
		{
			// One lock file per form type, named by the form's full type name.
			string path = Path.Combine(Path.GetTempPath(), form.GetType().FullName + ".instance");
			if (File.Exists(path))
			{
				int processId;
				// An unreadable file or an id of a process that is no longer running is stale and
				// gets overwritten.
				if (Int32.TryParse(File.ReadAllText(path).Trim(), out processId) && IsRunning(processId))
				{
					throw new InvalidOperationException("The application is already running.");
				}
			}
			File.WriteAllText(path, Process.GetCurrentProcess().Id.ToString());
			this.path = path;
		}

		public void Dispose()
		{
			File.Delete(path);
		}

		private static bool IsRunning(int processId)
		{
			try
			{
				// GetProcessById throws ArgumentException when no process has that id.
				return !Process.GetProcessById(processId).HasExited;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}
	}
}
