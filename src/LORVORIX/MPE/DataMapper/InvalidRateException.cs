/*
 * Exception carrying a fixed message that reports an invalid rate.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
	public class InvalidRateException : Exception
	{
		public InvalidRateException() : base("The rate is invalid.")
		{
		}
	}
}
