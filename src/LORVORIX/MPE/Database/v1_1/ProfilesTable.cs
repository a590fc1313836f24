/*
 * Defines the Profiles table for the Table base class. Create makes the Id and Name columns and an
 * index on Id. Delete drops the table and resets its KeyGenerator entry. CopyData appends every
 * row to the Profiles table on another connection. Update and InsertDefaultValues do nothing.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_1 {
	public class ProfilesTable : Table {
		public ProfilesTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("Profiles");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table Profiles (");
			query.Append("Id int, ");
			query.Append("Name varchar(50)");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			// An index named PrimaryKey on Id, which the profile mappers use to look up a row.
			query.Append("Create Index PrimaryKey ON Profiles (Id)");
			this.CurrentConnection.ExecuteNonQuery(query.ToString());
		}

		public override void Update() {
		}

		public override void Delete() {
			this.CurrentConnection.ExecuteNonQuery("Drop Table Profiles");
			KeyGenerator.Reset("Profiles");
		}

		public override void InsertDefaultValues() {
		}

		public override void CopyData(Connection toConnection) {
			using(Recordset source = new Recordset()) {
				source.Open("Profiles", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					// The target table must already exist on toConnection; rows are appended with
					// their Ids kept, so Accounts.ProfileId still points to the right profile.
					target.Open("Profiles", toConnection, LockType.Optimistic);

					while(!source.EOF) {
						target.AddNew();
						target.Fields["Id"].Value = source.Fields["Id"].Value;
						target.Fields["Name"].Value = source.Fields["Name"].Value;
						target.Update();
						source.MoveNext();
					}

					// Closed before the using block disposes it.
					target.Close();
				}

				source.Close();
			}
		}
	}
}
