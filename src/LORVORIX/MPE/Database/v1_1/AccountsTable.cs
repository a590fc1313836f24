/*
 * Defines the v1.1 Accounts table of fifteen columns covering balances, currency, labels and
 * contact details. Create adds it with an Id index, nothing is seeded, and CopyData copies every
 * account to another connection. Unlike the v1.0 tables, Delete drops the table and then calls
 * KeyGenerator.Reset with the table's name.
 */
using System;
using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database.v1_1 {
	public class AccountsTable  : Table {
		public AccountsTable(Connection connection) : base(connection) {
		}

		public override bool IsNew() {
			return IsNew("Accounts");
		}

		public override void Create() {
			StringBuilder query = new StringBuilder();

			query.Append("Create Table Accounts (");
			query.Append("Id int, ");
			query.Append("ProfileId int, ");
			query.Append("Name varchar(50), ");
			query.Append("IconId int, ");
			// The three balances are float columns, and CurrencyId and IconId are plain int
			// columns with no foreign key declared.
			query.Append("OpeningBalance float, ");
			query.Append("ReconciledBalance float, ");
			query.Append("WorthBalance float, ");
			query.Append("CurrencyId int, ");
			// NameOfDebit and NameOfCredit are limited to 20 characters, as is the contact phone
			// number; the other text columns allow 50.
			query.Append("NameOfDebit varchar(20), ");
			query.Append("NameOfCredit varchar(20), ");
			query.Append("AccountNumber varchar(50), ");
			query.Append("ContactFirstName varchar(50), ");
			query.Append("ContactLastName varchar(50), ");
			query.Append("ContactPhoneNumber varchar(20), ");
			query.Append("ContactEmailAddress varchar(50)");
			query.Append(")");

			this.CurrentConnection.ExecuteNonQuery(query.ToString());

			query = new StringBuilder();
			query.Append("Create Index PrimaryKey ON Accounts (Id)");
			this.CurrentConnection.ExecuteNonQuery(query.ToString());
		}

		public override void Update() {
		}

		public override void Delete() {
			// The drop runs first; if it throws, KeyGenerator.Reset is never reached.
			this.CurrentConnection.ExecuteNonQuery("Drop Table Accounts");
			// Resets with the literal "Accounts", the same name the table uses, so a rename must
			// change both strings.
			KeyGenerator.Reset("Accounts");
		}

		public override void InsertDefaultValues() {
		}

		public override void CopyData(Connection toConnection) {
			using(Recordset source = new Recordset()) {
				source.Open("Accounts", this.CurrentConnection, LockType.ReadOnly);

				using(Recordset target = new Recordset()) {
					// Accounts must already exist on toConnection with all fifteen columns, since
					// each one is assigned by name.
					target.Open("Accounts", toConnection, LockType.Optimistic);

					while(!source.EOF) {
						target.AddNew();
						target.Fields["Id"].Value = source.Fields["Id"].Value;
						target.Fields["ProfileId"].Value= source.Fields["ProfileId"].Value;
						target.Fields["Name"].Value= source.Fields["Name"].Value;
						target.Fields["IconId"].Value= source.Fields["IconId"].Value;
						target.Fields["OpeningBalance"].Value= source.Fields["OpeningBalance"].Value;
						target.Fields["ReconciledBalance"].Value= source.Fields["ReconciledBalance"].Value;
						target.Fields["WorthBalance"].Value= source.Fields["WorthBalance"].Value;
						target.Fields["CurrencyId"].Value= source.Fields["CurrencyId"].Value;
						target.Fields["NameOfDebit"].Value= source.Fields["NameOfDebit"].Value;
						target.Fields["NameOfCredit"].Value= source.Fields["NameOfCredit"].Value;
						target.Fields["AccountNumber"].Value= source.Fields["AccountNumber"].Value;
						target.Fields["ContactFirstName"].Value= source.Fields["ContactFirstName"].Value;
						target.Fields["ContactLastName"].Value= source.Fields["ContactLastName"].Value;
						target.Fields["ContactPhoneNumber"].Value= source.Fields["ContactPhoneNumber"].Value;
						target.Fields["ContactEmailAddress"].Value= source.Fields["ContactEmailAddress"].Value;
						
						target.Update();
						// MoveNext follows Update so each source row yields exactly one target
						// row; an empty source copies nothing.
						source.MoveNext();
					}

					target.Close();
				}

				source.Close();
			}
		}
	}
}
