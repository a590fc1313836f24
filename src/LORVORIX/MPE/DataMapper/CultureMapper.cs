/*
 * Loads all cultures with Code and Name, sorted by Name, into a DataSet through
 * CultureSelectorRecordsetAdapter over the shared connection.
 */
using System.Text;
using InTheHand.AdoceNet;
using System.Data;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.Database;

namespace LORVORIX.MPE.DataMapper
{
	/// <summary>
	/// Descripción breve de CultureMapper.
	/// </summary>
	public class CultureMapper
	{
		public CultureMapper()
		{
		}

        /// <summary>
        /// The recordset is closed and disposed after the adapter has copied it. Cleanup errors are
        /// ignored so they cannot hide the returned DataSet or an exception from Fill.
        /// </summary>
        public static DataSet LoadSelectorList()
        {
            Recordset r;
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Code, Name From Cultures Order By Name");

            r = new Recordset();
            r.Open(sql.ToString(), ConnectionSingleton.Get(), LockType.ReadOnly);

            try
            {
                 return new CultureSelectorRecordsetAdapter().Fill(r); 
            }
            finally
            {
                try
                {
                    r.Close();
                }
                catch
                {}

                try
                {
                    r.Dispose();
                }
                catch
                {}
            }   
        }
    }
}
