/*
 * Kinds of category, stored as Categories.TypeId; the profit and loss report negates Expense
 * amounts.
 */
namespace LORVORIX.MPE.Domain {

	public enum CategoryType {
		Income = 1,
		Expense = 2,
		Transfer = 3,
		Split = 4
	}

}
