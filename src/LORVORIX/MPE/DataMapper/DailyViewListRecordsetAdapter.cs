/*
 * Copies a recordset of daily entries into a DataSet with one table of nine typed columns: project
 * name, entry and type ids, type name, hours, task name, two flags, and a recording time stored as
 * a 64-bit integer. Rows are read from the recordset's current position up to EOF and mapped by
 * field position. The query feeding it must therefore select exactly these values in this order.
 */
using System;
using System.Data;

using LORVORIX.MPE.Database;
using InTheHand.AdoceNet;

namespace LORVORIX.MPE.DataMapper
{
    public class DailyViewListRecordsetAdapter : RecordsetAdapter
    {
        public DailyViewListRecordsetAdapter()
        {}

        public DataSet Fill(Recordset rs)
        {
            DataSet ds;
            DataTable dt;
            DataRow drTemp;

            ds = new DataSet();
            dt = new DataTable();
            dt.Columns.Add(new DataColumn("ProjectName", System.Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("EntryId", System.Type.GetType("System.Int32")));
            dt.Columns.Add(new DataColumn("TypeId", System.Type.GetType("System.Int32")));
            dt.Columns.Add(new DataColumn("TypeName", System.Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("Hours", System.Type.GetType("System.Double")));
            dt.Columns.Add(new DataColumn("TaskName", System.Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("IsRecurring", System.Type.GetType("System.Boolean")));
            dt.Columns.Add(new DataColumn("IsRecording", System.Type.GetType("System.Boolean")));
            dt.Columns.Add(new DataColumn("RecordingTime", System.Type.GetType("System.Int64")));

            // An empty recordset produces a table with columns and no rows. Each value is assigned
            // as returned, and the DataRow converts it to the column type or throws if it cannot.
            while (rs.EOF == false)
            {
                drTemp = dt.NewRow();
                drTemp["ProjectName"] = rs.Fields[0].Value;
                drTemp["EntryId"] = rs.Fields[1].Value;
                drTemp["TypeId"] = rs.Fields[2].Value;
                drTemp["TypeName"] = rs.Fields[3].Value;
                drTemp["Hours"] = rs.Fields[4].Value;
                drTemp["TaskName"] = rs.Fields[5].Value;
                drTemp["IsRecurring"] = rs.Fields[6].Value;
                drTemp["IsRecording"] = rs.Fields[7].Value;
                drTemp["RecordingTime"] = rs.Fields[8].Value;
                dt.Rows.Add(drTemp);
                rs.MoveNext();
            }

            ds.Tables.Add(dt);

            return ds;
        }
    }
}
