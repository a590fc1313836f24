/*
 * What QifReader throws when a header or record cannot be read.
 */
using System;

namespace LORVORIX.MPE.Util.Qif
{
	public class InvalidQifFormatException : Exception
	{
		public InvalidQifFormatException() : base("The format of the QIF file is invalid.")
		{
		}
	}
}
