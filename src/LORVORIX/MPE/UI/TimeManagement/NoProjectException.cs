/*
 * Exception whose fixed message says that no project has been selected.
 */
using System;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class NoProjectException : Exception
	{
		public NoProjectException() : base("No project has been selected.")
		{
		}
	}
}
