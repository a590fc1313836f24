/*
 * Copies an open recordset into a new DataSet holding one table with Id and Name columns, taken by
 * position from the first two fields. It reads from the current position until EOF and leaves the
 * recordset at its end for the caller to close.
 */
using System;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;
using System.Data;

namespace LORVORIX.MPE.DataMapper
{
	public class AccountSelectorRecordsetAdapter
	{
		public AccountSelectorRecordsetAdapter()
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
			
			while (!rs.EOF)
			{
				row = table.NewRow();
				row["Id"] = rs.Fields[0].Value;
				row["Name"] = rs.Fields[1].Value;
				table.Rows.Add(row);
				
				rs.MoveNext();
			}
			
			set.Tables.Add(table);
			
			return set;
		}
	}
}
