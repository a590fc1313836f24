/*
 * Defines the Params table of name and value strings: Create adds it with an index on ParamName,
 * InsertDefaultValues records revision 1.0 as two rows, and CopyData copies every pair to another
 * connection.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_0 {
	public class ParamsTable : Table {
		public ParamsTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("Params");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table Params (");
			query.Append("ParamName varchar(50), ");
			// Both columns are varchar(50), so numbers such as the revision parts are stored as
			// text.
			query.Append("ParamValue varchar(50)");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			query.Append("Create Index PrimaryKey ON Params (ParamName)");
			this.CurrentConnection.ExecuteNonQuery(query.ToString());
		}

		public override void Update() {
		}

		public override void Delete() {
		}

		public override void InsertDefaultValues() {
			// Writes DATABASE_MAJOR_REVISION as "1" and DATABASE_MINOR_REVISION as "0", giving
			// revision 1.0; a repeat call inserts the two rows again because no existing row is
			// checked.
			InsertValue("DATABASE_MAJOR_REVISION", "1");
			InsertValue("DATABASE_MINOR_REVISION", "0");
		}

		public override void CopyData(Connection toConnection) {
			using(Recordset source = new Recordset()) {
				source.Open("Params", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					target.Open("Params", toConnection, LockType.Optimistic);

					while(!source.EOF) {
						target.AddNew();
						target.Fields["ParamName"].Value = source.Fields["ParamName"].Value;
						target.Fields["ParamValue"].Value = source.Fields["ParamValue"].Value;
						target.Update();
						source.MoveNext();
					}

					target.Close();
				}

				source.Close();
			}
		}

		/// <summary>
		/// Each value passes through SqlParameterEncoder.Encode before being spliced into the
		/// Insert text.
		/// </summary>
		private void InsertValue(string name, string val) {
			StringBuilder query = new StringBuilder();

			query.Append("Insert Into Params(ParamName, ParamValue) Values (");
			query.Append(SqlParameterEncoder.Encode(name));
			query.Append(", ");
			query.Append(SqlParameterEncoder.Encode(val));
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());
		}
	}
}
