/*
 * Exception carrying a fixed message that reports an invalid name.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
	public class InvalidNameException : Exception
	{
		public InvalidNameException() : base("The name is invalid.")
		{
		}
	}
}
