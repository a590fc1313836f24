/*
 * Exception type with a fixed message and no extra data.
 */
using System;

namespace LORVORIX.MPE.DataMapper {

	public class TransactionNotFoundException : Exception {

		public TransactionNotFoundException() : base("Transaction not found.") {
		}

	}

}
