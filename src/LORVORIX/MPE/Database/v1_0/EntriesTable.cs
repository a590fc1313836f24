/*
 * Defines the Entries table. Create builds it with nine columns and an index on Id, and CopyData
 * moves every row to another connection field by field. Update, Delete and InsertDefaultValues do
 * nothing, so the table starts empty.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_0 {
	public class EntriesTable  : Table {
		public EntriesTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("Entries");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table Entries (");
			query.Append("Id int, ");
			query.Append("EntryDate datetime, ");
			query.Append("TypeId int, ");
			query.Append("ProjectId int, ");
			query.Append("TaskId int, ");
			query.Append("Hours float, ");
			query.Append("Comment text, ");
			query.Append("RecurringEntry bit, ");
			query.Append("RecurrenceId int");
			query.Append(")");

			// The table must exist before the index below can reference it, so this statement runs
			// first; if it throws, the index step is never reached.
			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			// Declared without Unique, so this index does not by itself reject duplicate Id
			// values.
			query.Append("Create Index PrimaryKey ON Entries (Id)");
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
				source.Open("Entries", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					// The target is opened with optimistic locking so rows can be added; Entries
					// must already exist on toConnection with the same column names.
					target.Open("Entries", toConnection, LockType.Optimistic);

					while(!source.EOF) {
						target.AddNew();
						target.Fields["Id"].Value = source.Fields["Id"].Value;
						target.Fields["EntryDate"].Value = source.Fields["EntryDate"].Value;
						target.Fields["TypeId"].Value = source.Fields["TypeId"].Value;
						target.Fields["ProjectId"].Value = source.Fields["ProjectId"].Value;
						target.Fields["TaskId"].Value = source.Fields["TaskId"].Value;
						target.Fields["Hours"].Value = source.Fields["Hours"].Value;
						target.Fields["Comment"].Value = source.Fields["Comment"].Value;
						target.Fields["RecurringEntry"].Value = source.Fields["RecurringEntry"].Value;
						target.Fields["RecurrenceId"].Value = source.Fields["RecurrenceId"].Value;
						target.Update();
						// Advancing only after Update pairs each source row with one new target
						// row; an empty source is at EOF at once and copies nothing.
						source.MoveNext();
					}

					target.Close();
				}

				source.Close();
			}
		}
	}
}
