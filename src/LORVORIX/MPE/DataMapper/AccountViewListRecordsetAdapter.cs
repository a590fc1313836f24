/*
 * Turns an open recordset of account rows into a DataSet with a single table of eight typed
 * columns for an account list. Fields are read by position, so the query must select id, name,
 * icon, reconciled balance, worth balance, currency code, rate and local flag in that order. The
 * last three are renamed to CurrencyCode, CurrencyRate and IsLocalCurrency.
 */
using System;
using LORVORIX.MPE.Database;
using System.Data;
using InTheHand.AdoceNet;

namespace LORVORIX.MPE.DataMapper
{
	public class AccountViewListRecordsetAdapter : RecordsetAdapter
	{
		public AccountViewListRecordsetAdapter()
		{
		}
		
		public DataSet Fill(Recordset rs)
		{
			DataTable table;
			DataRow row;
			DataSet set = new DataSet();
		
			// Table information
			table = new DataTable();
			table.Columns.Add(new DataColumn("Id", System.Type.GetType("System.Int32")));
			table.Columns.Add(new DataColumn("Name", System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn("IconId", System.Type.GetType("System.Int32")));
			table.Columns.Add(new DataColumn("ReconciledBalance", System.Type.GetType("System.Double")));
			table.Columns.Add(new DataColumn("WorthBalance", System.Type.GetType("System.Double")));
			table.Columns.Add(new DataColumn("CurrencyCode", System.Type.GetType("System.String")));
			table.Columns.Add(new DataColumn("CurrencyRate", System.Type.GetType("System.Double")));
			table.Columns.Add(new DataColumn("IsLocalCurrency", System.Type.GetType("System.Boolean")));

			
			// Reads from the current position to EOF and leaves the recordset at its end for the
			// caller to close; an empty recordset gives an empty table.
			while (!rs.EOF)
			{
				row = table.NewRow();
				row["Id"] = rs.Fields[0].Value;
				row["Name"] = rs.Fields[1].Value;
				row["IconId"] = rs.Fields[2].Value;
				row["ReconciledBalance"] = rs.Fields[3].Value;
				row["WorthBalance"] = rs.Fields[4].Value;
				row["CurrencyCode"] = rs.Fields[5].Value;
				row["CurrencyRate"] = rs.Fields[6].Value;
				row["IsLocalCurrency"] = rs.Fields[7].Value;
				table.Rows.Add(row);
				
				rs.MoveNext();
			}
			
			set.Tables.Add(table);
			
			return set;
		}
	}
}
