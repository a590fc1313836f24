/*
 * Thrown with a fixed message asking the user for a file name.
 */
using System;

namespace LORVORIX.MPE.UI
{
	public class InvalidFileNameException : Exception
	{
		public InvalidFileNameException() : base("Please enter a file name.")
		{
		}
	}
}
