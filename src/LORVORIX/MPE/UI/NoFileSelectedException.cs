/*
 * Thrown with a fixed message asking the user to select a file.
 */
using System;

namespace LORVORIX.MPE.UI
{
	public class NoFileSelectedException : Exception
	{
		public NoFileSelectedException() : base("There is no file selected. Please select one to continue.")
		{
		}
	}
}
