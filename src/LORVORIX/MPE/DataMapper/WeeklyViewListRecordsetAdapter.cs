/*
 * Converts the remaining rows of an open recordset into a one-table DataSet with ten typed
 * columns: entry id and date, project id and name, type id and name, hours, a recurring flag, a
 * recording flag and a recording time.
 */
using LORVORIX.MPE.Database;
using InTheHand.AdoceNet;
using System;
using System.Data;

namespace LORVORIX.MPE.DataMapper {

	public class WeeklyViewListRecordsetAdapter : RecordsetAdapter {
		
		public WeeklyViewListRecordsetAdapter() : base() {
		}

		/// <summary>
		/// Fields are copied by ordinal, so the source query must yield them in the same order as
		/// the columns added below, index 0 to 9.
		/// </summary>
		public DataSet Fill(Recordset rs) {
			DataSet ds = new DataSet();
			DataTable dt;
			DataRow dr;

			dt = new DataTable();
			dt.Columns.Add(new DataColumn("EntryId", Type.GetType("System.Int32")));
			dt.Columns.Add(new DataColumn("EntryDate", Type.GetType("System.DateTime")));
			dt.Columns.Add(new DataColumn("ProjectId", Type.GetType("System.Int32")));
			dt.Columns.Add(new DataColumn("ProjectName", Type.GetType("System.String")));
			dt.Columns.Add(new DataColumn("TypeId", Type.GetType("System.Int32")));
			dt.Columns.Add(new DataColumn("TypeName", Type.GetType("System.String")));
			dt.Columns.Add(new DataColumn("Hours", Type.GetType("System.Double")));
			dt.Columns.Add(new DataColumn("IsRecurring", Type.GetType("System.Boolean")));
			dt.Columns.Add(new DataColumn("IsRecording", Type.GetType("System.Boolean")));
			// Typed Int64 to match the long RecordingTime that Entry stores.
			dt.Columns.Add(new DataColumn("RecordingTime", Type.GetType("System.Int64")));

			// Iteration begins wherever the recordset currently points and ends at EOF; with no
			// rows left the table is returned with columns only.
			while (!rs.EOF) {
				dr = dt.NewRow();
				dr["EntryId"] = rs.Fields[0].Value;
				dr["EntryDate"] = rs.Fields[1].Value;
				dr["ProjectId"] = rs.Fields[2].Value;
				dr["ProjectName"] = rs.Fields[3].Value;
				dr["TypeId"] = rs.Fields[4].Value;
				dr["TypeName"] = rs.Fields[5].Value;
				dr["Hours"] = rs.Fields[6].Value;
				dr["IsRecurring"] = rs.Fields[7].Value;
				dr["IsRecording"] = rs.Fields[8].Value;
				dr["RecordingTime"] = rs.Fields[9].Value;
				dt.Rows.Add(dr);
				rs.MoveNext();
			}

			ds.Tables.Add(dt);

			return ds;
		}
		
	}
}
