/*
 * Creates, drops and copies a Currencies table through InTheHand.AdoceNet, using the base Table's
 * CurrentConnection. Create builds the table and an index on Id. Delete drops the table and then
 * resets the KeyGenerator entry for Currencies. CopyData reads every source row read-only and
 * inserts it into the same-named table on another connection. Update and InsertDefaultValues do
 * nothing.
 */
using System;
using System.Text;
using InTheHand.AdoceNet;

namespace LORVORIX.MPE.Database.v1_1
{
	public class CurrenciesTable : Table
	{
		public CurrenciesTable(Connection connection) : base(connection)
		{
		}

		public override bool IsNew()
		{
			return IsNew("Currencies");
		}

		public override void Create()
		{
            StringBuilder sbCommand = new StringBuilder();

            sbCommand.Append("Create Table Currencies (");
            sbCommand.Append("Id int, ");
            sbCommand.Append("Code varchar(3), ");
            sbCommand.Append("Name varchar(50), ");
            sbCommand.Append("Rate float, ");
            sbCommand.Append("IsLocal bit");
            sbCommand.Append(")");
            CurrentConnection.ExecuteNonQuery(sbCommand.ToString());

            sbCommand = new StringBuilder();
            // The index is not declared UNIQUE, so this schema alone does not reject duplicate
            // Ids.
            sbCommand.Append("Create Index PrimaryKey ON Currencies (Id)");
            CurrentConnection.ExecuteNonQuery(sbCommand.ToString());
		}

		public override void Update()
		{
		}

		public override void Delete()
		{
            CurrentConnection.ExecuteNonQuery("Drop Table Currencies");
            // Runs only after the drop succeeds; if ExecuteNonQuery throws, the key generator is
            // left as it was.
            KeyGenerator.Reset("Currencies");
		}

		public override void InsertDefaultValues()
		{
		}

		public override void CopyData(Connection toConnection)
		{
            Recordset oRecordsetSource = new Recordset();
            oRecordsetSource.Open("Currencies", CurrentConnection, LockType.ReadOnly);
            try
            {
                Recordset oRecordsetTarget = new Recordset();
                oRecordsetTarget.Open("Currencies", toConnection, LockType.Optimistic);
                try
                {
                    // An empty source table inserts nothing. MoveNext comes after Update, so if
                    // Update throws, the exception leaves the loop with the source still on the
                    // failing row.
                    while (!oRecordsetSource.EOF)
                    {
                        oRecordsetTarget.AddNew();
                        oRecordsetTarget.Fields["Id"].Value = oRecordsetSource.Fields["Id"].Value;
                        oRecordsetTarget.Fields["Code"].Value = oRecordsetSource.Fields["Code"].Value;
                        oRecordsetTarget.Fields["Name"].Value = oRecordsetSource.Fields["Name"].Value;
                        oRecordsetTarget.Fields["Rate"].Value = oRecordsetSource.Fields["Rate"].Value;
                        oRecordsetTarget.Fields["IsLocal"].Value = oRecordsetSource.Fields["IsLocal"].Value;
                        oRecordsetTarget.Update();
                        oRecordsetSource.MoveNext();
                    }
                }
                finally
                {
                    // Close and Dispose each swallow their own exceptions, so a cleanup failure
                    // cannot hide an error from the copy loop, and Dispose still runs if Close
                    // fails.
                    try
                    {
                        oRecordsetTarget.Close();
                    }
                    catch
                    {
                    }
                    try
                    {
                        oRecordsetTarget.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                // Runs after the target cleanup, so the source is released even when opening the
                // target fails.
                try
                {
                    oRecordsetSource.Close();
                }
                catch
                {
                }
                try
                {
                    oRecordsetSource.Dispose();
                }
                catch
                {
                }
            }
		}
	}
}
