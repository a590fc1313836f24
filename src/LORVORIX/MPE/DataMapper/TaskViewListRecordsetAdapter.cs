/*
 * Copies every row of an open recordset into a new one-table DataSet with Id, Name and Price
 * columns, taking fields 0, 1 and 2 by position.
 */
using System;
using System.Data;
using LORVORIX.MPE.Database;
using LORVORIX.MPE.Model;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.DataMapper
{
	public class TaskViewListRecordsetAdapter : RecordsetAdapter
	{
		public TaskViewListRecordsetAdapter() {}

		public DataSet Fill(Recordset rs) 
		{
			DataSet ds = new DataSet();
			DataTable dt;
			DataRow dr;

			dt = new DataTable();
			dt.Columns.Add(new DataColumn("Id", Type.GetType("System.Int32")));
			dt.Columns.Add(new DataColumn("Name", Type.GetType("System.String")));
			dt.Columns.Add(new DataColumn("Price", Type.GetType("System.Double")));

			// Reads from the current position onward and leaves the recordset at EOF; an empty
			// recordset gives a table with columns but no rows.
			while (!rs.EOF)
			{
				dr = dt.NewRow();
				dr["Id"] = rs.Fields[0].Value;
				dr["Name"] = rs.Fields[1].Value;
				dr["Price"] = rs.Fields[2].Value;
				dt.Rows.Add(dr);
				rs.MoveNext();
			}
			ds.Tables.Add(dt);
			return ds;
		}
	}
}
