/*
 * Returns an empty table list for this version and reuses the 1.1 list of Money tables.
 */
namespace LORVORIX.MPE.Database.v1_3 {
	public class TableListFactory {
		// Version 1.3 changes no table.
		public static TableList CreateTableListInstance(InTheHand.AdoceNet.Connection connection) {
			return new TableList();
		}

		public static TableList CreateMoneyTableListInstance(InTheHand.AdoceNet.Connection connection) {
			return LORVORIX.MPE.Database.v1_1.TableListFactory.CreateMoneyTableListInstance(connection);
		}
	}
}
