/*
 * Defines the EntryTypes lookup table of Id and Name pairs: Create adds the table and an Id index,
 * InsertDefaultValues seeds two rows through InsertValue, and CopyData copies all rows to another
 * connection.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_0 {
	public class EntryTypesTable : Table {
		public EntryTypesTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("EntryTypes");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table EntryTypes (");
			query.Append("Id int, ");
			query.Append("Name varchar(50)");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			query.Append("Create Index PrimaryKey ON EntryTypes (Id)");
			this.CurrentConnection.ExecuteNonQuery(query.ToString());
		}

		public override void Update() {
		}

		public override void Delete() {
		}

		public override void InsertDefaultValues() {
			// Seeds Id 1 as Scheduled and Id 2 as Reported; nothing checks for rows already
			// present, so a second call adds them again.
			InsertValue(1, "Scheduled");
			InsertValue(2, "Reported");
		}

		public override void CopyData(Connection toConnection) {
			using(Recordset source = new Recordset()) {
				source.Open("EntryTypes", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					target.Open("EntryTypes", toConnection, LockType.Optimistic);

					// Loops until the read-only source reaches EOF, adding one target row per
					// source row.
					while(!source.EOF) {
						target.AddNew();
						target.Fields["Id"].Value = source.Fields["Id"].Value;
						target.Fields["Name"].Value = source.Fields["Name"].Value;
						target.Update();
						source.MoveNext();
					}

					target.Close();
				}

				source.Close();
			}
		}

		/// <summary>
		/// Builds one Insert statement, passing both values through SqlParameterEncoder.Encode
		/// before splicing them into the text, and runs it on the table's own connection.
		/// </summary>
		private void InsertValue(int id, string name) {
			StringBuilder query = new StringBuilder();

			query.Append("Insert Into EntryTypes(Id, Name) Values (");
			query.Append(SqlParameterEncoder.Encode(id));
			query.Append(", ");
			query.Append(SqlParameterEncoder.Encode(name));
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());
		}
	}
}
