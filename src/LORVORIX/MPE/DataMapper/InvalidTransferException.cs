/*
 * Exception carrying a fixed message that reports an invalid transfer.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
	public class InvalidTransferException : Exception
	{
		public InvalidTransferException() : base("The transfer is invalid.")
		{
		}
	}
}
