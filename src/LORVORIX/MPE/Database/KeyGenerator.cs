using InTheHand.AdoceNet;
using System.Text;

namespace LORVORIX.MPE.Database
{
    /// <summary> 
    /// The primary key generator class is used to generate the primary key for user-defined tables. 
    /// </summary> 
    /// <remarks> 
    /// The primary key generator class consists of the static methods and the class. 
    /// When it is necessary to generate more than a primary Key at a time, the class is used. 
    /// The following is an example to use the KeyGenerator class. 
    /// <p></p> 
    /// <p> 
    /// KeyGenerator keyGenerator = <b>new</b> KeyGenerator( "accountId" );<br></br> 
    /// // generating the primary key for data to insert<br></br> 
    /// <b>int</b> accountId = keyGenerator.Generate();<br></br> 
    /// <br></br>      
    /// // This method must be called after using the keyGenerator instance.<br></br> 
    /// keyGenerator.Terminate();<br></br> 
    /// </p> 
    /// <p></p> 
    /// </remarks> 
    public class KeyGenerator
    {
        /// <summary>
        /// Stays open on this key's row in Keys for the life of the instance; Terminate closes it.
        /// </summary>
        Recordset recordset;

        /// <summary> 
        /// Constructs a KeyGenerator instance using the specified key. 
        /// </summary>  
        /// <param name="keyName"> The name of the key </param>
        public KeyGenerator(string keyName)
            : this(ConnectionSingleton.Get(), keyName)
        {
        }

        /// <summary> 
        /// Constructs a KeyGenerator instance using the specified Connection instance and key. 
        /// </summary> 
        /// <param name="connection"> connection instance </param> 
        /// <param name="keyName"> The name of the key </param> 
        public KeyGenerator(Connection connection, string keyName)
        {
            // The key name goes through SqlParameterEncoder, so a quote in the name is doubled
            // rather than ending the literal.
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Name, NextId From Keys Where Name = ");
            sql.Append(SqlParameterEncoder.Encode(keyName));
            recordset = new Recordset();
            recordset.Open(sql.ToString(), connection
                , LockType.Optimistic);
            // BOF and EOF both true means Keys has no row for this name. The row is seeded with
            // NextId 1 so the first Generate on this instance returns 1.
            if (recordset.BOF && recordset.EOF)
            {
                recordset.AddNew();
                recordset.Fields["Name"].Value = keyName;
                recordset.Fields["NextId"].Value = 1;
                recordset.Update();
            }
        }

        /// <summary> 
        /// Get the next primary key value without increment. 
        /// </summary>
        public int NextId
        {
            get { return (int)recordset.Fields["NextId"].Value; }
            // Each assignment is written to the database at once through Update.
            set
            {
                recordset.Fields["NextId"].Value = value;
                recordset.Update();
            }
        }

        /// <summary> 
        /// Generates a primary key value. 
        /// </summary> 
        /// <returns> The incremental primary key value </returns> 
        public int Generate()
        {
            // Returns the stored value and writes back one more. With NextId at 5 this returns 5
            // and leaves 6.
            int id = (int)recordset.Fields["NextId"].Value;
            recordset.Fields["NextId"].Value = id + 1;
            recordset.Update();
            return id;
        }

        /// <summary>
        /// Terminates the using instance.
        /// </summary>
        public void Terminate()
        {
            // After this the recordset is closed, so NextId and Generate can no longer be used on
            // this instance.
            recordset.Close();
            recordset.Dispose();
        }

        /// <summary> 
        /// Generates a primary key value. 
        /// </summary> 
        /// <param name="keyName"> The name of the key </param> 
        /// <returns> An incremental primary key value </returns> 
        public static int Generate(string keyName)
        {
            // Uses the shared connection from ConnectionSingleton.
            return Generate(ConnectionSingleton.Get(), keyName);
        }

        /// <summary> 
        /// Generates the primary key value by specifying a Connection 
        /// instance and the key. 
        /// </summary> 
        /// <param name="connection"> connection </param> 
        /// <param name="keyName"> The name of the key </param>
        /// <returns> An incremental primary key value </returns> 
        /// <remarks> 
        /// This method applies efficiently when a number of data 
        /// is inserted at a time. 
        /// </remarks> 
        public static int Generate(Connection connection, string keyName)
        {
            // Each call opens, reads, updates and closes its own recordset.
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Name, NextId From Keys Where Name = ");
            sql.Append(SqlParameterEncoder.Encode(keyName));
            Recordset recordset = new Recordset();
            recordset.Open(sql.ToString(), connection
                , LockType.Optimistic);
            try
            {
                // A missing key is created with NextId 2 and 1 is returned at once. This gives the
                // same sequence as a first Generate on a new instance.
                if (recordset.BOF && recordset.EOF)
                {
                    recordset.AddNew();
                    recordset.Fields["Name"].Value = keyName;
                    recordset.Fields["NextId"].Value = 2;
                    recordset.Update();
                    return 1;

                }
                int id = (int)recordset.Fields["NextId"].Value;
                recordset.Fields["NextId"].Value = id + 1;
                recordset.Update();
                return id;

            }
            finally
            {
                // Close and Dispose errors are swallowed so they cannot replace the returned id or
                // the exception from the try block.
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
        }

        /// <summary>
        /// Deletes the specified key.
        /// </summary>
        /// <param name="keyName"> The name of the key </param>
        public static void Reset(string keyName)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("Select Name From Keys Where Name = ");
            sql.Append(SqlParameterEncoder.Encode(keyName));
            Recordset recordset = new Recordset();
            recordset.Open(sql.ToString(), ConnectionSingleton.Get()
                , LockType.Optimistic);
            try
            {
                // A key that has no row is not an error; there is nothing to delete.
                if (recordset.BOF && recordset.EOF)
                {
                }
                else
                {
                    // Removing the row makes the next Generate for this name start again at 1.
                    recordset.Delete();
                }
            }
            finally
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
        }
    }
}
