/*
 * Exception carrying a fixed message that reports an invalid description.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
	public class InvalidDescriptionException : Exception
	{
		public InvalidDescriptionException() : base("The description is invalid.")
		{

		}
	}
}
