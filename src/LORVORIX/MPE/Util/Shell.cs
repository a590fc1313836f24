/*
 * Starts an external program with the given arguments and returns without waiting for it to
 * finish.
 */
using System.Diagnostics;

namespace LORVORIX.MPE.Util
{
	public class Shell
	{
		public Shell()
		{
		}

		public static void RunCommand(string command, string arguments)
		{
			Process.Start(command, arguments);
		}
	}
}
