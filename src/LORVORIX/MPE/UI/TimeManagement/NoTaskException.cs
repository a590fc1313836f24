/*
 * Exception whose fixed message says that no task has been selected.
 */
using System;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class NoTaskException : Exception
	{
		public NoTaskException() : base("No task has been selected.")
		{
		}
	}
}
