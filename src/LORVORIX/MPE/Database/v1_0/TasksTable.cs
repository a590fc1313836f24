/*
 * Defines the Tasks table of Id, Name, Description and Price: Create adds it with an Id index, no
 * rows are seeded, and CopyData copies every task to another connection.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_0 {
	public class TasksTable : Table {
		public TasksTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("Tasks");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table Tasks (");
			query.Append("Id int, ");
			query.Append("Name varchar(50), ");
			query.Append("Description text, ");
			// Price here is float, the same type as the Price column of ProjectsTasks.
			query.Append("Price float");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			query.Append("Create Index PrimaryKey ON Tasks (Id)");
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
				source.Open("Tasks", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					// Tasks must already exist on toConnection with these columns; optimistic
					// locking lets AddNew and Update write.
					target.Open("Tasks", toConnection, LockType.Optimistic);

					while(!source.EOF) {
						target.AddNew();
						target.Fields["Id"].Value = source.Fields["Id"].Value;
						target.Fields["Name"].Value = source.Fields["Name"].Value;
						target.Fields["Description"].Value = source.Fields["Description"].Value;
						target.Fields["Price"].Value = source.Fields["Price"].Value;
						target.Update();
						// Advancing after Update pairs each source row with one target row; an
						// empty source copies nothing.
						source.MoveNext();
					}

					target.Close();
				}

				source.Close();
			}
		}
	}
}
