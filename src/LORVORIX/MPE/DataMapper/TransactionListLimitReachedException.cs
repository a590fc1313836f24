/*
 * Exception carrying a fixed message about the demo version's limit of 50 transactions.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
	public class TransactionListLimitReachedException : Exception
	{
		public TransactionListLimitReachedException() : base("In the demo version, you cannot create more than " + 50 + " transactions.") {}
	}
}
