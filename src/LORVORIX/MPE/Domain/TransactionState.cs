/*
 * Transaction filter by reconciliation; All is 0, the default value.
 */
namespace LORVORIX.MPE.Domain {

	public enum TransactionState {
		All = 0,
		Reconciled = 1,
		NotReconciled = 2
	}

}
