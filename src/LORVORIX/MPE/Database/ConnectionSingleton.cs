/*
 * Holds one Connection in a static field, shared by all instances. Initialize creates it, Get
 * hands it out, and Terminate closes and disposes it and then sets it back to null. Until
 * Initialize runs, Get returns null. CloseRecordset closes and disposes a recordset and ignores
 * errors from both steps.
 */
using InTheHand.AdoceNet;

namespace LORVORIX.MPE.Database
{
    // The one connection that every mapper works through.
    public class ConnectionSingleton
    {
        /// <summary>
        /// Static, so every ConnectionSingleton instance and every static Get see the same
        /// connection.
        /// </summary>
        private static Connection connection;

        public ConnectionSingleton()
        {
        }

        public static Connection Get()
        {
            return connection;
        }

        public static void CloseRecordset(Recordset recordset)
        {
            try
            {
                recordset.Close();
            }
            catch
            {
            }
            try
            {
                recordset.Dispose();
            }
            catch
            {
            }
        }

        public bool Initialized
        {
            // True from Initialize until Terminate.
            get { return connection != null; }
        }

        public void Initialize()
        {
            connection = MpeDatabase.CreateConnectionInstance();
        }

        public void Terminate()
        {
            try
            {
                // If Close throws, Dispose is skipped, but the finally block still clears the
                // field.
                connection.Close();
                connection.Dispose();
            }
            finally
            {
                connection = null;
            }
        }
    }
}
