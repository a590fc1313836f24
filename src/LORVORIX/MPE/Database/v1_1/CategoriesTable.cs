/*
 * Defines the Categories table, whose rows carry a ParentId, a TypeId, a Path text and a
 * TransferAccountId. Create adds it with an Id index, InsertDefaultValues seeds one fixed row,
 * Delete drops the table and resets its key through KeyGenerator, and CopyData copies every row to
 * another connection.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_1 {
	public class CategoriesTable  : Table {
		public CategoriesTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("Categories");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table Categories (");
			query.Append("Id int, ");
			query.Append("ParentId int, ");
			query.Append("Name varchar(50), ");
			query.Append("TypeId int, ");
			query.Append("Path text, ");
			query.Append("TransferAccountId int");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			query.Append("Create Index PrimaryKey ON Categories (Id)");
			this.CurrentConnection.ExecuteNonQuery(query.ToString());
		}

		public override void Update() {
		}

		public override void Delete() {
			this.CurrentConnection.ExecuteNonQuery("Drop Table Categories");
			// Runs only after the drop succeeds, using the same "Categories" name as the table.
			KeyGenerator.Reset("Categories");
		}

		/// <summary>
		/// Writes one literal row with Id 0, ParentId -1, TypeId 4, Path 'Splitted' and
		/// TransferAccountId -1; TypeId 4 lies outside the 1 to 3 that CategoryTypesTable seeds.
		/// </summary>
		public override void InsertDefaultValues() {
			// The pseudo-category of split transactions.
			this.CurrentConnection.ExecuteNonQuery("Insert Into Categories(Id, ParentId, Name, TypeId, Path, TransferAccountId) Values (0, -1, 'Splitted', 4, 'Splitted', -1)");
		}

		public override void CopyData(Connection toConnection) {
			using(Recordset source = new Recordset()) {
				source.Open("Categories",this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					// Categories must already exist on toConnection; each of the six columns is
					// assigned by name.
					target.Open("Categories", toConnection, LockType.Optimistic);

					while(!source.EOF) {
						target.AddNew();
						target.Fields["Id"].Value = source.Fields["Id"].Value;
						target.Fields["ParentId"].Value = source.Fields["ParentId"].Value;
						target.Fields["Name"].Value = source.Fields["Name"].Value;
						target.Fields["TypeId"].Value = source.Fields["TypeId"].Value;
						target.Fields["Path"].Value = source.Fields["Path"].Value;
						target.Fields["TransferAccountId"].Value = source.Fields["TransferAccountId"].Value;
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
