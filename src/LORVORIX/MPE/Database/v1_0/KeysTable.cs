/*
 * Defines the Keys table, one row per name with its NextId counter: Create adds it with an index
 * on Name, no rows are seeded, and CopyData carries every Name and NextId pair to another
 * connection.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_0
{
	public class KeysTable : Table {
		public KeysTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("Keys");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table Keys (");
			query.Append("Name varchar(50), ");
			query.Append("NextId int");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			// The index is on Name rather than an Id column, since Name is the only identifying
			// column in this table.
			query.Append("Create Index PrimaryKey ON Keys (Name)");
			this.CurrentConnection.ExecuteNonQuery(query.ToString());
		}

		public override void Update() {
		}

		public override void Delete() {
		}

		public override void InsertDefaultValues() {
		}

		public override void CopyData(Connection toConnection) {
			using(Recordset source = new Recordset()) {
				source.Open("Keys", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					target.Open("Keys", toConnection, LockType.Optimistic);

					while(!source.EOF) {
						target.AddNew();
						target.Fields["Name"].Value = source.Fields["Name"].Value;
						// Copying NextId unchanged keeps each counter's current value in the
						// target.
						target.Fields["NextId"].Value = source.Fields["NextId"].Value;
						target.Update();
						source.MoveNext();
					}

					target.Close();
				}

				source.Close();
			}
		}
	}
}
