/*
 * Extends the v1_0 Entries table with the IsRecurring, IsRecording and RecordingTime columns.
 * Create builds the base table and then runs Update, so new databases and upgraded ones end up
 * with the same columns. Update fills existing rows: IsRecurring takes the value of
 * RecurringEntry, and the two recording columns get 0. CopyData copies the old columns and the new
 * ones.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_4 {
	// Version 1.4 adds the recurring and recording state of the entries.
	public class EntriesTable : LORVORIX.MPE.Database.v1_0.EntriesTable {
		public EntriesTable(Connection connection) : base(connection) {
		}

		public override void Create() {
			// The base table has to exist before Update can alter it.
			base.Create();
			Update();
		}

		public override void Update() {
			// Adds columns, so it applies to a table that does not have them yet: one just made by
			// the v1_0 Create or one from an older database.
			this.CurrentConnection.ExecuteNonQuery("Alter Table Entries Add IsRecurring bit");
			this.CurrentConnection.ExecuteNonQuery("Alter Table Entries Add IsRecording bit");
			this.CurrentConnection.ExecuteNonQuery("Alter Table Entries Add RecordingTime float");
			// Gives existing rows a value, because columns added with Alter Table start empty.
			this.CurrentConnection.ExecuteNonQuery("Update Entries Set IsRecurring = RecurringEntry, IsRecording = 0, RecordingTime = 0");
		}

		public override void CopyData(Connection toConnection) {
			using(Recordset source = new Recordset()) {
				source.Open("Entries", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					target.Open("Entries", toConnection, LockType.Optimistic);

					// The target table must already have the three new columns, or setting them
					// fails.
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
						target.Fields["IsRecurring"].Value = source.Fields["IsRecurring"].Value;
						target.Fields["IsRecording"].Value = source.Fields["IsRecording"].Value;
						target.Fields["RecordingTime"].Value = source.Fields["RecordingTime"].Value;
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
