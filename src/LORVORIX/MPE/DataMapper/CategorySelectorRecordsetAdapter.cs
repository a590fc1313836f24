/*
 * Turns a category recordset into a DataSet for pickers. One Fill builds a new single table from
 * all rows; the other appends filtered transfer rows to that same table. Both read fields by
 * position and leave the recordset at EOF.
 */
using System;
using System.Data;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;

namespace LORVORIX.MPE.DataMapper
{
	/// <summary>
	/// Descripción breve de CategorySelectorRecordsetAdapter.
	/// </summary>
	public class CategorySelectorRecordsetAdapter : RecordsetAdapter
	{
		public CategorySelectorRecordsetAdapter()
		{
		}

        /// <summary>
        /// Creates the columns Id, Path, TypeId and TransferAccountId and copies fields 0 to 3 of
        /// each row, starting from the current position. An empty recordset gives an empty table.
        /// </summary>
        public DataSet Fill(Recordset rs)
        {
            DataSet ds = new DataSet();
            DataTable t = new DataTable();
            t.Columns.Add(new DataColumn("Id", Type.GetType("System.Int32")));
            t.Columns.Add(new DataColumn("Path", Type.GetType("System.String")));
            t.Columns.Add(new DataColumn("TypeId", Type.GetType("System.Int32")));
            t.Columns.Add(new DataColumn("TransferAccountId", Type.GetType("System.Int32")));

            while (!rs.EOF)
            {
                DataRow r = t.NewRow();

                r["Id"] = rs.Fields[0].Value;
                r["Path"] = rs.Fields[1].Value;
                r["TypeId"] = rs.Fields[2].Value;
                r["TransferAccountId"] = rs.Fields[3].Value;

                t.Rows.Add(r);

                rs.MoveNext();
            }

            ds.Tables.Add(t);

            return ds;
        }

        /// <summary>
        /// Expects ds to already hold the table built by the other Fill, and each row to carry a
        /// fifth field with the profile id.
        /// </summary>
        public void Fill(Recordset rs, DataSet ds, int profileId, int currentCategoryId)
        {
            DataTable t = ds.Tables[0];

            while (!rs.EOF)
            {
                // A row is kept if its profile matches, if it is the current category, or if
                // profileId is -1. For example, with profileId 2, a row of profile 3 is dropped
                // unless its Id equals currentCategoryId.
                if (((int)rs.Fields[4].Value == profileId) || ((int)rs.Fields[0].Value == currentCategoryId) || (profileId == -1))
                {
                    DataRow r = t.NewRow();

                    r["Id"] = rs.Fields[0].Value;
                    r["Path"] = rs.Fields[1].Value;
                    r["TypeId"] = rs.Fields[2].Value;
                    r["TransferAccountId"] = rs.Fields[3].Value;

                    t.Rows.Add(r);
                }

                rs.MoveNext();
            }
        }
    }
}
