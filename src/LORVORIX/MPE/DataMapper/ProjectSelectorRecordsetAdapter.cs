using System;
using System.Data;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;

namespace LORVORIX.MPE.DataMapper {
    public class ProjectSelectorRecordsetAdapter : RecordsetAdapter {
        public DataSet Fill(Recordset rs) {
            DataTable retVal;
            DataRow row;
            DataSet dataSet;

            dataSet = new DataSet();
            retVal = new DataTable();
            retVal.Columns.Add(new DataColumn("Id", System.Type.GetType("System.Int32")));
            retVal.Columns.Add(new DataColumn("Name", System.Type.GetType("System.String")));
            retVal.Columns.Add(new DataColumn("Closed", System.Type.GetType("System.Boolean")));

            while (!rs.EOF) {
                row = retVal.NewRow();
                row["Id"] = rs.Fields[0].Value;
                row["Name"] = rs.Fields[1].Value;
                row["Closed"] = rs.Fields[2].Value;
                retVal.Rows.Add(row);
                rs.MoveNext();
            }

            dataSet.Tables.Add(retVal);
            return dataSet;
        }
    }
}
