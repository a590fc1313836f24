using System;
using InTheHand.AdoceNet;

namespace LORVORIX.MPE.Database.v1_1 {
	public class TableListFactory {
		public static TableList CreateTableListInstance(Connection connection) {
			throw new NotImplementedException();
		}

		public static TableList CreateMoneyTableListInstance(Connection connection) {
			throw new NotImplementedException();
		}
	}
}
