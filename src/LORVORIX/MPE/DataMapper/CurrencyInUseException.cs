using System;

namespace LORVORIX.MPE.DataMapper
{
	/// <summary>
	/// Descripción breve de CurrencyInUseException.
	/// </summary>
	public class CurrencyInUseException : Exception
	{
		/// <summary>
		/// The fixed message asks the user to delete dependent accounts first.
		/// </summary>
		public CurrencyInUseException() : base("This currency is already used by some accounts. Please delete them before.")
		{
		}
	}
}
