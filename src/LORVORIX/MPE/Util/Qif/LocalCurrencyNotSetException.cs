/*
 * An exception whose fixed message reports that no local currency is defined.
 */
using System;

namespace LORVORIX.MPE.Util.Qif
{
	public class LocalCurrencyNotSetException : Exception
	{
		public LocalCurrencyNotSetException() : base("The local currency has not been defined yet.")
		{
		}
	}
}
