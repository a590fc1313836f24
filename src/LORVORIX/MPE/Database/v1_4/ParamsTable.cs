/*
 * Overrides the v1_0 Params table so that a new database and an upgraded one both get
 * DATABASE_MAJOR_REVISION 1 and DATABASE_MINOR_REVISION 4.
 */
using System;
using InTheHand.AdoceNet;

namespace LORVORIX.MPE.Database.v1_4 {
	// The revision rows say 1.4.
	public class ParamsTable : LORVORIX.MPE.Database.v1_0.ParamsTable {
		public ParamsTable(Connection connection) : base(connection) {
		}

		public override void Update() {
			// The old revision rows are removed first, so that InsertDefaultValues does not leave
			// a second pair.
			this.CurrentConnection.ExecuteNonQuery("Delete From Params Where ParamName In ('DATABASE_MAJOR_REVISION', 'DATABASE_MINOR_REVISION')");
			InsertDefaultValues();
		}

		public override void InsertDefaultValues() {
			this.CurrentConnection.ExecuteNonQuery("Insert Into Params(ParamName, ParamValue) Values ('DATABASE_MAJOR_REVISION', '1')");
			this.CurrentConnection.ExecuteNonQuery("Insert Into Params(ParamName, ParamValue) Values ('DATABASE_MINOR_REVISION', '4')");
		}
	}
}
