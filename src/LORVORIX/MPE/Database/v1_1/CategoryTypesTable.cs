/*
 * Defines the CategoryTypes lookup table of Id and Name: Create adds it with an Id index,
 * InsertDefaultValues seeds three rows through InsertValue, Delete drops the table, and CopyData
 * copies every row to another connection.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_1 {
	public class CategoryTypesTable : Table {
		
		public CategoryTypesTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("CategoryTypes");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table CategoryTypes (");
			query.Append("Id int, ");
			query.Append("Name varchar(50)");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			query.Append("Create Index PrimaryKey ON CategoryTypes (Id)");
			this.CurrentConnection.ExecuteNonQuery(query.ToString());
		}

		public override void Update() {
		}

		public override void Delete() {
			// Drops the table without a KeyGenerator reset, unlike Accounts and Categories.
			this.CurrentConnection.ExecuteNonQuery("Drop Table CategoryTypes");
		}

		public override void InsertDefaultValues() {
			// Seeds 1 Income, 2 Expense and 3 Transfer; calling it again inserts the three rows a
			// second time, as nothing checks for existing Ids.
			InsertValue(1, "Income");
			InsertValue(2, "Expense");
			InsertValue(3, "Transfer");
		}

		public override void CopyData(Connection toConnection) {
			using(Recordset source = new Recordset()) {
				source.Open("CategoryTypes",this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					target.Open("CategoryTypes", toConnection, LockType.Optimistic);

					while(!source.EOF) {
						target.AddNew();
						target.Fields["Id"].Value = source.Fields["Id"].Value;
						target.Fields["Name"].Value = source.Fields["Name"].Value;
						target.Update();
						// MoveNext comes after Update; without it the loop would re-read the same
						// source row and never reach EOF.
						source.MoveNext();
					}

					target.Close();
				}

				source.Close();
			}
		}

		/// <summary>
		/// Both values go through SqlParameterEncoder.Encode before being spliced into the Insert
		/// text.
		/// </summary>
		private void InsertValue(int id, string name) {
			StringBuilder query = new StringBuilder();

			query.Append("Insert Into CategoryTypes(Id, Name) Values (");
			query.Append(SqlParameterEncoder.Encode(id));
			query.Append(", ");
			query.Append(SqlParameterEncoder.Encode(name));
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());
		}
	}
}
