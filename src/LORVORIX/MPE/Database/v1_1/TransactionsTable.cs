/*
 * Defines the Transactions table with its columns and an index on Id. Delete drops the table and
 * resets its KeyGenerator entry. CopyData copies every row, field by field, to the same table on
 * another connection. Update and InsertDefaultValues do nothing. The money reports read these
 * columns: they skip rows with CategoryId 0 or with Scheduled set, filter on Reconciled and
 * ActionId, and convert Amount with the account currency's rate.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_1 {
	public class TransactionsTable : Table {
		public TransactionsTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("Transactions");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table Transactions (");
			query.Append("Id int, ");
			query.Append("AccountId int, ");
			query.Append("TransactionDate datetime, ");
			query.Append("Description text, ");
			// Holds an Action value, 1 for a debit and 2 for a credit; a debit makes the report
			// amount negative.
			query.Append("ActionId int, ");
			query.Append("CategoryId int, ");
			// Read as a double and divided by Currencies.Rate in the reports.
			query.Append("Amount float, ");
			// The reports test this as = 0 for not reconciled and <> 0 for reconciled.
			query.Append("Reconciled bit, ");
			query.Append("Reference varchar(50), ");
			// Rows with a nonzero Scheduled flag are left out of every money report.
			query.Append("Scheduled bit, ");
			query.Append("Repeat bit, ");
			query.Append("Every int, ");
			query.Append("RepeatTypeId int, ");
			query.Append("StopAfter datetime, ");
			query.Append("TransferSourceId int, ");
			query.Append("IsDestination bit, ");
			query.Append("IsSplit bit, ");
			query.Append("SplitId int");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			query.Append("Create Index PrimaryKey ON Transactions (Id)");
			this.CurrentConnection.ExecuteNonQuery(query.ToString());
		}

		public override void Update() {
		}

		public override void Delete() {
			this.CurrentConnection.ExecuteNonQuery("Drop Table Transactions");
			KeyGenerator.Reset("Transactions");
		}

		public override void InsertDefaultValues() {
		}

		public override void CopyData(Connection toConnection) {
			using(Recordset source = new Recordset()) {
				source.Open("Transactions", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					target.Open("Transactions", toConnection, LockType.Optimistic);

					// Each column is copied by name, so a column added in Create has to be added
					// here too, or its values are lost in the copy.
					while(!source.EOF) {
						target.AddNew();
						target.Fields["Id"].Value = source.Fields["Id"].Value;
						target.Fields["AccountId"].Value = source.Fields["AccountId"].Value;
						target.Fields["TransactionDate"].Value = source.Fields["TransactionDate"].Value;
						target.Fields["Description"].Value = source.Fields["Description"].Value;
						target.Fields["ActionId"].Value = source.Fields["ActionId"].Value;
						target.Fields["CategoryId"].Value = source.Fields["CategoryId"].Value;
						target.Fields["Amount"].Value = source.Fields["Amount"].Value;
						target.Fields["Reconciled"].Value = source.Fields["Reconciled"].Value;
						target.Fields["Reference"].Value = source.Fields["Reference"].Value;
						target.Fields["Scheduled"].Value = source.Fields["Scheduled"].Value;
						target.Fields["Repeat"].Value = source.Fields["Repeat"].Value;
						target.Fields["Every"].Value = source.Fields["Every"].Value;
						target.Fields["RepeatTypeId"].Value = source.Fields["RepeatTypeId"].Value;
						target.Fields["StopAfter"].Value = source.Fields["StopAfter"].Value;
						target.Fields["TransferSourceId"].Value = source.Fields["TransferSourceId"].Value;
						target.Fields["IsDestination"].Value = source.Fields["IsDestination"].Value;
						target.Fields["IsSplit"].Value = source.Fields["IsSplit"].Value;
						target.Fields["SplitId"].Value = source.Fields["SplitId"].Value;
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
