/*
 * Copies a currency recordset into a new DataSet holding one table with typed columns Id, Name,
 * Rate and IsLocal.
 */
using System;
using System.Data;

using LORVORIX.MPE.Database;
using InTheHand.AdoceNet;

namespace LORVORIX.MPE.DataMapper
{
    public class CurrencyViewListRecordsetAdapter : RecordsetAdapter
    {
        public CurrencyViewListRecordsetAdapter()
        {}

        public DataSet Fill(Recordset rs)
        {
            DataSet ds;
            DataTable dt;
            DataRow drTemp;

            ds = new DataSet();
            dt = new DataTable();
            dt.Columns.Add(new DataColumn("Id", System.Type.GetType("System.Int32")));
            dt.Columns.Add(new DataColumn("Name", System.Type.GetType("System.String")));
            dt.Columns.Add(new DataColumn("Rate", System.Type.GetType("System.Double")));
            dt.Columns.Add(new DataColumn("IsLocal", System.Type.GetType("System.Boolean")));

            // Fields are taken by positions 0 to 3 until EOF, so the query must list Id, Name,
            // Rate, IsLocal in that order. The caller still owns and closes the recordset.
            while (rs.EOF == false)
            {
                drTemp = dt.NewRow();
                drTemp["Id"] = rs.Fields[0].Value;
                drTemp["Name"] = rs.Fields[1].Value;
                drTemp["Rate"] = rs.Fields[2].Value;
                drTemp["IsLocal"] = rs.Fields[3].Value;
                dt.Rows.Add(drTemp);
                rs.MoveNext();
            }

            ds.Tables.Add(dt);

            return ds;
        }
    }
}
