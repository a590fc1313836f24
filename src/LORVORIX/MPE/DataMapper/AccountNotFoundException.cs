/*
 * Signals that no account row has the requested id, with a fixed message.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
	public class AccountNotFoundException : Exception
	{
		public AccountNotFoundException() : base("Account not found.")
		{
		}
	}
}
