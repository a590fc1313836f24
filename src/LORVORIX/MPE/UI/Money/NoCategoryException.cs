/*
 * Thrown with a fixed message when no category has been selected.
 */
using System;

namespace LORVORIX.MPE.UI.Money
{
	public class NoCategoryException : Exception
	{
		public NoCategoryException() : base("No category has been selected.")
		{
		}
	}
}
