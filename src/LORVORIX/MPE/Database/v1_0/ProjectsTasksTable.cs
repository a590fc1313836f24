/*
 * Defines the ProjectsTasks table linking a project Id to a task Id with a Price: Create adds it
 * with two single-column indexes, nothing is seeded, and CopyData copies every link row to another
 * connection.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_0 {
	public class ProjectsTasksTable : Table {
		public ProjectsTasksTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("ProjectsTasks");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table ProjectsTasks (");
			query.Append("ProjectId int, ");
			query.Append("TaskId int, ");
			query.Append("Price float");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			// Two separate indexes, one per column, rather than one over the pair; neither is
			// declared Unique, so these indexes do not stop the same project and task pair being
			// stored twice.
			query.Append("Create Index PrimaryKey1 ON ProjectsTasks (ProjectId)");
			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			query.Append("Create Index PrimaryKey2 ON ProjectsTasks (TaskId)");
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
				source.Open("ProjectsTasks", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					target.Open("ProjectsTasks", toConnection, LockType.Optimistic);

					// An empty source starts at EOF, so the loop adds nothing to the target.
					while(!source.EOF) {
						target.AddNew();
						target.Fields["ProjectId"].Value = source.Fields["ProjectId"].Value;
						target.Fields["TaskId"].Value = source.Fields["TaskId"].Value;
						target.Fields["Price"].Value = source.Fields["Price"].Value;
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
