/*
 * Copies a culture recordset into a new one-table DataSet with the string columns Code and Name.
 */
using System;
using System.Data;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;

namespace LORVORIX.MPE.DataMapper
{
	/// <summary>
	/// Descripción breve de CultureSelectorRecordsetAdapter.
	/// </summary>
	public class CultureSelectorRecordsetAdapter : RecordsetAdapter
	{
		public CultureSelectorRecordsetAdapter()
		{
		}

        /// <summary>
        /// Reads field 0 as Code and field 1 as Name for each row until EOF, so the query must
        /// select them in that order. An empty recordset gives an empty table.
        /// </summary>
        public DataSet Fill(Recordset rs)
        {
            DataSet ds = new DataSet();
            DataTable t = new DataTable();
            t.Columns.Add(new DataColumn("Code", Type.GetType("System.String")));
            t.Columns.Add(new DataColumn("Name", Type.GetType("System.String")));

            while (!rs.EOF)
            {
                DataRow r = t.NewRow();

                r["Code"] = rs.Fields[0].Value;
                r["Name"] = rs.Fields[1].Value;

                t.Rows.Add(r);

                rs.MoveNext();
            }

            ds.Tables.Add(t);

            return ds;
        }
    }
}
