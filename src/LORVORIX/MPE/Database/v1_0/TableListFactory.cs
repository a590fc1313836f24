/*
 * Builds a TableList of the eight v1.0 table objects, all bound to one connection, added in a
 * fixed order from Keys to Recurrences.
 */
namespace LORVORIX.MPE.Database.v1_0 {
	public class TableListFactory {
		public static TableList CreateTableListInstance(InTheHand.AdoceNet.Connection connection) {
			TableList tables = new TableList();
			tables.Add(new KeysTable(connection));
			tables.Add(new ParamsTable(connection));
			tables.Add(new EntryTypesTable(connection));
			tables.Add(new ProjectsTable(connection));
			tables.Add(new TasksTable(connection));
			tables.Add(new ProjectsTasksTable(connection));
			tables.Add(new EntriesTable(connection));
			tables.Add(new RecurrencesTable(connection));

			return tables;
		}
	}
}
