/*
 * Thrown with a fixed message when no currency has been selected.
 */
using System;

namespace LORVORIX.MPE.UI.Money
{
	public class NoCurrencyException : Exception
	{
		public NoCurrencyException() : base("No currency has been selected.")
		{
		}
	}
}
