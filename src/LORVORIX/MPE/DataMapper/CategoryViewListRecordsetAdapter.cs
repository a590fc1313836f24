/*
 * Copies a category recordset into a new one-table DataSet with Id, ParentId, Name and TypeId,
 * reading fields 0 to 3 by position and moving the recordset to EOF.
 */
using System;
using System.Data;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;

namespace LORVORIX.MPE.DataMapper
{
	/// <summary>
	/// Descripción breve de CategoryViewListRecordsetAdapter.
	/// </summary>
	public class CategoryViewListRecordsetAdapter : RecordsetAdapter
	{
		public CategoryViewListRecordsetAdapter()
		{
		}

        /// <summary>
        /// Rows are read from the current cursor position onward, so an already advanced or empty
        /// recordset yields fewer rows or none.
        /// </summary>
        public DataSet Fill(Recordset rs)
        {
            DataSet ds = new DataSet();
            DataTable t = new DataTable();
            t.Columns.Add(new DataColumn("Id", Type.GetType("System.Int32")));
            t.Columns.Add(new DataColumn("ParentId", Type.GetType("System.Int32")));
            t.Columns.Add(new DataColumn("Name", Type.GetType("System.String")));
            t.Columns.Add(new DataColumn("TypeId", Type.GetType("System.Int32")));

            while (!rs.EOF)
            {
                DataRow r = t.NewRow();

                r["Id"] = rs.Fields[0].Value;
                r["ParentId"] = rs.Fields[1].Value;
                r["Name"] = rs.Fields[2].Value;
                r["TypeId"] = rs.Fields[3].Value;

                t.Rows.Add(r);

                rs.MoveNext();
            }

            ds.Tables.Add(t);

            return ds;
        }
	}
}
