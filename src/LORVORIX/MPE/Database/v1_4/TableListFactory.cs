/*
 * Builds the full table list for a new database: the v1_0 time-tracking tables, the v1_4 Entries
 * and Cultures tables, the Money tables from the v1_1 factory, and finally the v1_4 Params table.
 * Where this version has its own class for a table, that class is used; v1_0 classes are used for
 * the rest.
 */
namespace LORVORIX.MPE.Database.v1_4 {
	public class TableListFactory {
		// Every table: a new database is created from this list. The revision rows come last.
		public static TableList CreateTableListInstance(InTheHand.AdoceNet.Connection connection) {
			TableList tables = new TableList();
			tables.Add(new LORVORIX.MPE.Database.v1_0.KeysTable(connection));
			tables.Add(new LORVORIX.MPE.Database.v1_0.EntryTypesTable(connection));
			tables.Add(new LORVORIX.MPE.Database.v1_0.ProjectsTable(connection));
			tables.Add(new LORVORIX.MPE.Database.v1_0.TasksTable(connection));
			tables.Add(new LORVORIX.MPE.Database.v1_0.ProjectsTasksTable(connection));
			tables.Add(new EntriesTable(connection));
			tables.Add(new LORVORIX.MPE.Database.v1_0.RecurrencesTable(connection));
			tables.Add(new CulturesTable(connection));
			TableList moneyTables = CreateMoneyTableListInstance(connection);
			// Copies the Money tables one by one into the same list, so that the Params table
			// added next stays last.
			for (int i = 0; i < moneyTables.Count; ++i) {
				tables.Add(moneyTables[i]);
			}
			tables.Add(new ParamsTable(connection));

			return tables;
		}

		public static TableList CreateMoneyTableListInstance(InTheHand.AdoceNet.Connection connection) {
			return LORVORIX.MPE.Database.v1_1.TableListFactory.CreateMoneyTableListInstance(connection);
		}
	}
}
