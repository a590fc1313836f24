namespace LORVORIX.MPE.Database
{
    // Base class of the adapters that fill a DataSet from a Recordset.
    public class RecordsetAdapter
    {
        /// <summary>
        /// Holds no state; the constructor does nothing.
        /// </summary>
        public RecordsetAdapter()
        {
        }
    }
}
