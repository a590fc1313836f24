/*
 * Defines the Recurrences table: each row has an Id, a start and end date and one bit column per
 * weekday. Create adds it with an Id index, nothing is seeded, and CopyData copies every row to
 * another connection.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_0
{
	public class RecurrencesTable  : Table {
		public RecurrencesTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("Recurrences");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table Recurrences (");
			query.Append("Id int, ");
			query.Append("StartDate datetime, ");
			query.Append("EndDate datetime, ");
			// Seven bit columns, Monday through Sunday, hold the weekdays as separate flags rather
			// than one packed value.
			query.Append("Monday bit, ");
			query.Append("Tuesday bit, ");
			query.Append("Wednesday bit, ");
			query.Append("Thursday bit, ");
			query.Append("Friday bit, ");
			query.Append("Saturday bit, ");
			query.Append("Sunday bit");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			query.Append("Create Index PrimaryKey ON Recurrences (Id)");
			// Runs only after the Create Table statement succeeds, since the index needs the table
			// to exist.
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
				source.Open("Recurrences", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					// Recurrences must already exist on toConnection; optimistic locking lets
					// AddNew and Update write through this recordset.
					target.Open("Recurrences", toConnection, LockType.Optimistic);

					while(!source.EOF) {
						target.AddNew();
						target.Fields["Id"].Value = source.Fields["Id"].Value;
						target.Fields["StartDate"].Value = source.Fields["StartDate"].Value;
						target.Fields["EndDate"].Value = source.Fields["EndDate"].Value;
						target.Fields["Monday"].Value = source.Fields["Monday"].Value;
						target.Fields["Tuesday"].Value = source.Fields["Tuesday"].Value;
						target.Fields["Wednesday"].Value = source.Fields["Wednesday"].Value;
						target.Fields["Thursday"].Value = source.Fields["Thursday"].Value;
						target.Fields["Friday"].Value = source.Fields["Friday"].Value;
						target.Fields["Saturday"].Value = source.Fields["Saturday"].Value;
						// All seven weekday flags are copied by name, so any change to the day
						// columns must be made here as well as in Create.
						target.Fields["Sunday"].Value = source.Fields["Sunday"].Value;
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
