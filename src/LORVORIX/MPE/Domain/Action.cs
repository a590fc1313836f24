/*
 * Direction of a transaction, stored in Transactions.ActionId; a Debit counts negative in the
 * reports.
 */
namespace LORVORIX.MPE.Domain {

	public enum Action {
		Debit = 1,
		Credit = 2
	}

}
