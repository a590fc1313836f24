/*
 * Turns a project view-list recordset into a DataSet with one table typed Id, Name, Internal,
 * Closed and PlannedHours, adding one row per record while advancing with MoveNext until EOF.
 * Columns are taken by position, so the producing query must select them in exactly that order.
 * The recordset is left open at EOF for the caller to close.
 */
using System;
using System.Data;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;

namespace LORVORIX.MPE.DataMapper {
	public class ProjectViewListRecordsetAdapter : RecordsetAdapter {
		public DataSet Fill (Recordset rs) {
            DataTable table;
            DataRow row;
            DataSet dataSet;

            dataSet = new DataSet();
            table = new DataTable();
            table.Columns.Add(new DataColumn("Id", System.Type.GetType("System.Int32")));
            table.Columns.Add(new DataColumn("Name", System.Type.GetType("System.String")));
            table.Columns.Add(new DataColumn("Internal", System.Type.GetType("System.Boolean")));
            table.Columns.Add(new DataColumn("Closed", System.Type.GetType("System.Boolean")));
            table.Columns.Add(new DataColumn("PlannedHours", System.Type.GetType("System.Double")));

            while (!rs.EOF) {
                row = table.NewRow();
                row["Id"] = rs.Fields[0].Value;
                row["Name"] = rs.Fields[1].Value;
                row["Internal"] = rs.Fields[2].Value;
                row["Closed"] = rs.Fields[3].Value;
                row["PlannedHours"] = rs.Fields[4].Value;

                table.Rows.Add(row);

                rs.MoveNext();
            }

            dataSet.Tables.Add(table);

            return dataSet;
        }
	}
}
