/*
 * Defines a Cultures table with Code and Name columns and no index. InsertDefaultValues fills it
 * with every specific culture that the .NET runtime reports, storing the culture name, such as
 * "fr-FR", and its display name. CopyData appends all rows to the same table on another
 * connection. Update and Delete do nothing, so this table is never dropped here.
 */
using System;
using InTheHand.AdoceNet;
using System.Globalization;
using System.Text;

namespace LORVORIX.MPE.Database.v1_4 {
	// The cultures offered for the import and export of files.
	public class CulturesTable : Table {
		public CulturesTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("Cultures");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table Cultures (");
			query.Append("Code varchar(20), ");
			query.Append("Name varchar(100)");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());
		}

		public override void Update() {
		}

		public override void Delete() {
		}

		public override void InsertDefaultValues() {
			using(Recordset target = new Recordset()) {
				target.Open("Cultures", this.CurrentConnection, LockType.Optimistic);

				// SpecificCultures leaves out neutral cultures such as "fr", and the list comes
				// from the platform's culture data, so the number of rows can differ from one
				// device to another.
				foreach(CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures)) {
					target.AddNew();
					target.Fields["Code"].Value = culture.Name;
					target.Fields["Name"].Value = culture.DisplayName;
					target.Update();
				}

				target.Close();
			}
		}

		public override void CopyData(Connection toConnection) {
			using(Recordset source = new Recordset()) {
				source.Open("Cultures", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					target.Open("Cultures", toConnection, LockType.Optimistic);

					// The target table must already exist; rows are appended in the order the
					// source returns them.
					while(!source.EOF) {
						target.AddNew();
						target.Fields["Code"].Value = source.Fields["Code"].Value;
						target.Fields["Name"].Value = source.Fields["Name"].Value;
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
