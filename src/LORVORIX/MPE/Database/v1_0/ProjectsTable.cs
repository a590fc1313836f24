/*
 * Defines the Projects table: Create adds seven columns and an Id index, no default rows are
 * seeded, and CopyData copies each project row to another connection column by column.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_0 {
	public class ProjectsTable  : Table {
		public ProjectsTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("Projects");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table Projects (");
			query.Append("Id int, ");
			query.Append("Name varchar(50), ");
			query.Append("PlannedHours float, ");
			query.Append("Internal bit, ");
			// Amount uses the money type while PlannedHours is float; CopyData assigns each value
			// directly from source field to target field.
			query.Append("Amount money, ");
			query.Append("Closed bit, ");
			query.Append("Description text");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			// Created after the table, which it references; declared without Unique.
			query.Append("Create Index PrimaryKey ON Projects (Id)");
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
				source.Open("Projects", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					// Opened with optimistic locking so AddNew and Update can write; Projects must
					// already exist on toConnection with these column names.
					target.Open("Projects", toConnection, LockType.Optimistic);

					while(!source.EOF) {
						target.AddNew();
						target.Fields["Id"].Value = source.Fields["Id"].Value;
						target.Fields["Name"].Value = source.Fields["Name"].Value;
						target.Fields["PlannedHours"].Value = source.Fields["PlannedHours"].Value;
						target.Fields["Internal"].Value = source.Fields["Internal"].Value;
						target.Fields["Amount"].Value = source.Fields["Amount"].Value;
						target.Fields["Closed"].Value = source.Fields["Closed"].Value;
						target.Fields["Description"].Value = source.Fields["Description"].Value;
						target.Update();
						// MoveNext comes after Update; without it the loop would keep re-reading
						// the same source row and never reach EOF.
						source.MoveNext();
					}

					target.Close();
				}

				source.Close();
			}
		}
	}
}
