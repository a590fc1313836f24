/*
 * Copies every remaining row of an open recordset into a new DataSet holding one table with eight
 * typed columns, mapping the recordset's fields by position.
 */
using LORVORIX.MPE.Database;
using LORVORIX.MPE.Util;
using InTheHand.AdoceNet;
using System;
using System.Data;

namespace LORVORIX.MPE.DataMapper {
	public class TransactionViewListRecordsetAdapter : RecordsetAdapter {

		public TransactionViewListRecordsetAdapter() : base() {
		}

		public DataSet Fill(Recordset rs) {
			DataSet ds = new DataSet();
			DataTable dt;
			DataRow dr;

			dt = new DataTable();
			dt.Columns.Add(new DataColumn("Id", Type.GetType("System.Int32")));
			dt.Columns.Add(new DataColumn("TransactionDate", Type.GetType("System.DateTime")));
			dt.Columns.Add(new DataColumn("CategoryName", Type.GetType("System.String")));
			dt.Columns.Add(new DataColumn("Description", Type.GetType("System.String")));
			dt.Columns.Add(new DataColumn("Reconciled", Type.GetType("System.Boolean")));
			dt.Columns.Add(new DataColumn("ActionId", Type.GetType("System.Int32")));
			dt.Columns.Add(new DataColumn("Amount", Type.GetType("System.Double")));
			dt.Columns.Add(new DataColumn("CategoryTypeId", Type.GetType("System.Int32")));

			// Reading starts at the recordset's current position and leaves it at EOF; an empty or
			// already exhausted recordset yields a table with its columns but no rows.
			while (!rs.EOF) {
				dr = dt.NewRow();
				// Fields are read by ordinal, so the query behind the recordset must return its
				// columns in exactly this order, index 0 to 7, to match the names assigned here.
				dr["Id"] = rs.Fields[0].Value;
				dr["TransactionDate"] = rs.Fields[1].Value;
				dr["CategoryName"] = rs.Fields[2].Value;
				dr["Description"] = rs.Fields[3].Value;
				dr["Reconciled"] = rs.Fields[4].Value;
				dr["ActionId"] = rs.Fields[5].Value;
				dr["Amount"] = rs.Fields[6].Value;
				dr["CategoryTypeId"] = rs.Fields[7].Value;
				dt.Rows.Add(dr);
				rs.MoveNext();
			}

			ds.Tables.Add(dt);

			return ds;
		}

	}
}
