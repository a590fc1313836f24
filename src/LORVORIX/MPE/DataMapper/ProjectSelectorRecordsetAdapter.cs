/*
 * Copies a recordset of project Id, Name and Closed values into a new DataSet holding one typed
 * table, advancing with MoveNext until EOF. Fields are read by position, so the query must select
 * those three columns in that order. An empty recordset yields a table with columns but no rows.
 */
using System;
using System.Data;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;

namespace LORVORIX.MPE.DataMapper {
    public class ProjectSelectorRecordsetAdapter : RecordsetAdapter {
        public DataSet Fill(Recordset rs) {
            DataTable table;
            DataRow row;
            DataSet dataSet;

            dataSet = new DataSet();
            table = new DataTable();
            table.Columns.Add(new DataColumn("Id", System.Type.GetType("System.Int32")));
            table.Columns.Add(new DataColumn("Name", System.Type.GetType("System.String")));
            table.Columns.Add(new DataColumn("Closed", System.Type.GetType("System.Boolean")));

            while (!rs.EOF) {
                row = table.NewRow();
                row["Id"] = rs.Fields[0].Value;
                row["Name"] = rs.Fields[1].Value;
                row["Closed"] = rs.Fields[2].Value;
                table.Rows.Add(row);
                rs.MoveNext();
            }

            dataSet.Tables.Add(table);
            return dataSet;
        }
    }
}
