/*
 * Builds the list of Money tables for a connection. CreateTableListInstance returns the same list
 * as CreateMoneyTableListInstance, and later versions call the latter to get the Money tables.
 */
namespace LORVORIX.MPE.Database.v1_1 {
	public class TableListFactory {
		// Version 1.1 adds the tables of Money.
		public static TableList CreateTableListInstance(InTheHand.AdoceNet.Connection connection) {
			return CreateMoneyTableListInstance(connection);
		}

		public static TableList CreateMoneyTableListInstance(InTheHand.AdoceNet.Connection connection) {
			// Profiles and Currencies come before Accounts, and Accounts comes before
			// Transactions, in the same order as the ids that the reports join on.
			TableList tables = new TableList();
			tables.Add(new ProfilesTable(connection));
			tables.Add(new CurrenciesTable(connection));
			tables.Add(new AccountsTable(connection));
			tables.Add(new ActionsTable(connection));
			tables.Add(new CategoryTypesTable(connection));
			tables.Add(new CategoriesTable(connection));
			tables.Add(new TransactionsTable(connection));

			return tables;
		}
	}
}
