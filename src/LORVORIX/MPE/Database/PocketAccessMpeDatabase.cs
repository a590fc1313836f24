/*
 * Keeps the database as a single file under My Documents on Windows CE and supplies the hooks
 * MpeDatabase needs, plus Compact and Flush. The version is read from the Params table through
 * LoadParamValue and cached in the base class. Compact rebuilds the file: it creates an empty
 * temporary database, copies all rows into it and then swaps the file names. The shared singleton
 * connection is closed around that work and reopened afterward. Flush mounts the database volume
 * through coredll.dll, flushes it and unmounts it.
 */
using LORVORIX.MPE.Database.v1_1;
using LORVORIX.MPE.Database.v1_2;
using LORVORIX.MPE.Database.v1_3;
using LORVORIX.MPE.Database.v1_4;
using InTheHand.AdoceNet;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace LORVORIX.MPE.Database
{
    internal class PocketAccessMpeDatabase : MpeDatabase
    {
        //Database path
        private const string DATABASE_PATH = "\\My Documents\\MPE.cdb";
        /// <summary>
        /// Compact parks the live file under this name while swapping in the rebuilt copy, and
        /// deletes it once the swap succeeds.
        /// </summary>
        private const string MOVE_DATABASE_PATH = "\\My Documents\\MPE.cdb.move";
        /// <summary>
        /// Compact builds the rebuilt database under this name; any copy found here is deleted both
        /// before and after the rebuild.
        /// </summary>
        private const string TEMP_DATABASE_PATH = "\\My Documents\\MPE.cdb.temp";

        public PocketAccessMpeDatabase()
        {
        }

        [DllImport("coredll.dll")]
        private static extern bool CeMountDBVol(ref Guid guid, string lpszVol, int dwFlags);

        [DllImport("coredll.dll")]
        private static extern bool CeFlushDBVol(ref Guid guid);

        [DllImport("coredll.dll")]
        private static extern bool CeUnmountDBVol(ref Guid guid);

        protected override string GetConnectionString()
        {
            return DATABASE_PATH;
        }

        protected override bool IsExist()
        {
            return File.Exists(DATABASE_PATH);
        }

        /// <summary>
        /// Reads the version once per instance. A missing DATABASE_MAJOR_REVISION or
        /// DATABASE_MINOR_REVISION row means 1.0; otherwise both values are parsed, so "1" and "3"
        /// give 1.3. int.Parse throws FormatException on non-numeric text. Later calls return the
        /// cached value without querying, whichever connection is passed.
        /// </summary>
        protected override DatabaseVersion GetVersion(Connection connection)
        {
            if (CurrentDatabaseVersion == null)
            {
                // The version information is stored in the Params table.

                string majorRevision = LoadParamValue("DATABASE_MAJOR_REVISION", connection);
                if (majorRevision == null)
                {
                    return CurrentDatabaseVersion = new DatabaseVersion(1, 0);
                }
                string minorRevision = LoadParamValue("DATABASE_MINOR_REVISION", connection);
                if (minorRevision == null)
                {
                    return CurrentDatabaseVersion = new DatabaseVersion(1, 0);
                }
                return CurrentDatabaseVersion = new DatabaseVersion(
                    int.Parse(majorRevision), int.Parse(minorRevision));
            }
            return CurrentDatabaseVersion;
        }

        protected override void Deploy()
        {
            Deploy(DATABASE_PATH);
        }

        public override void Flush()
        {
            Flush(DATABASE_PATH);
        }

        /// <summary>
        /// Rebuilds the database file by copying its contents into a fresh one. The singleton
        /// connection is terminated first so the original file can be renamed, and it is
        /// reinitialized at the end only if it was open before.
        /// </summary>
        public override void Compact()
        {
            ConnectionSingleton singleton = new ConnectionSingleton();
            bool initialized = singleton.Initialized;
            if (initialized)
            {
                singleton.Terminate();
            }
            try
            {
                // A temporary file left from an earlier attempt is removed so Deploy starts from
                // nothing.
                if (File.Exists(TEMP_DATABASE_PATH))
                {
                    File.Delete(TEMP_DATABASE_PATH);
                }
                Deploy(TEMP_DATABASE_PATH);
                try
                {
                    // The source database connects Connection.
                    Connection fromConnection = new Connection();
                    try
                    {
                        fromConnection.Open(DATABASE_PATH);
                        // The object database connects Connection.
                        Connection toConnection = new Connection();
                        toConnection.Open(TEMP_DATABASE_PATH);
                        // The target tables are created without default rows, so they end up
                        // holding only the rows CopyData copies from the source.
                        try
                        {
                            // Tables are prepared.
                            CreateTables(toConnection, GetVersion(fromConnection), false);
                            // The data of the source database is copied and inserted into the object database.
                            CopyData(fromConnection, toConnection);
                        }
                        finally
                        {
                            try
                            {
                                toConnection.Close();
                            }
                            catch
                            {
                            }
                            try
                            {
                                toConnection.Dispose();
                            }
                            catch
                            {
                            }
                        }
                    }
                    finally
                    {
                        try
                        {
                            fromConnection.Close();
                        }
                        catch
                        {
                        }
                        try
                        {
                            fromConnection.Dispose();
                        }
                        catch
                        {
                        }
                    }
                    // The name of the original database is changed.
                    if (File.Exists(MOVE_DATABASE_PATH))
                    {
                        File.Delete(MOVE_DATABASE_PATH);
                    }
                    // Any failure to rename the live file is reported as
                    // DatabaseOpenedByAnotherApplicationException. At that point only the
                    // temporary file has changed, and the outer finally deletes it.
                    try
                    {
                        File.Move(DATABASE_PATH, MOVE_DATABASE_PATH);
                    }
                    catch
                    {
                        throw new DatabaseOpenedByAnotherApplicationException();
                    }
                    try
                    {
                        File.Move(TEMP_DATABASE_PATH, DATABASE_PATH);
                    }
                    catch (Exception ex)
                    {
                        // The object database could not be moved. The original database gets its name back.
                        try
                        {
                            // If the rebuilt file cannot take the main name, the original is
                            // renamed back so the database is left as it was, and the caught error
                            // is rethrown.
                            File.Move(MOVE_DATABASE_PATH, DATABASE_PATH);
                        }
                        catch
                        {
                        }
                        throw ex;
                    }
                    // Reached only when both renames succeed, so the parked original is no longer
                    // needed.
                    File.Delete(MOVE_DATABASE_PATH);
                }
                finally
                {
                    // The object database is deleted if it is still there.
                    try
                    {
                        // After a successful swap the temporary path no longer exists; a file is
                        // found here only when an earlier step failed.
                        if (File.Exists(TEMP_DATABASE_PATH))
                        {
                            File.Delete(TEMP_DATABASE_PATH);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                // The singleton connection closed before compacting is opened again.
                try
                {
                    if (initialized)
                    {
                        // Reopens the shared connection on the file at DATABASE_PATH, which is the
                        // compacted copy if the swap succeeded. Errors at this step are swallowed.
                        singleton.Initialize();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns the ParamValue of the named row, or null when no row matches. The recordset is
        /// opened read-only and is closed on every path.
        /// </summary>
        private string LoadParamValue(string paramName, Connection connection)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Select ParamValue From Params Where ParamName = ");
            sb.Append(SqlParameterEncoder.Encode(paramName));

            Recordset recordset = new Recordset();
            recordset.Open(sb.ToString(), connection, LockType.ReadOnly);
            try
            {
                if (recordset.BOF && recordset.EOF)
                {
                    return null;
                }
                return (string)recordset.Fields["ParamValue"].Value;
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

        /// <summary>
        /// Creates an empty database file at the given path. It opens a connection without a target
        /// and runs CREATE DATABASE followed by the path in single quotes.
        /// </summary>
        private void Deploy(string path)
        {
            Connection connection = new Connection();
            connection.Open();
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("CREATE DATABASE ");
                sb.Append(SqlParameterEncoder.Encode(path));
                connection.ExecuteNonQuery(sb.ToString());
            }
            finally
            {
                try
                {
                    connection.Close();
                }
                catch
                {
                }
                try
                {
                    connection.Dispose();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The mount call fills volId with the volume's identifier, and the flush and unmount calls
        /// then work through that identifier.
        /// </summary>
        private void Flush(string path)
        {
            Guid volId = Guid.Empty;
            CeMountDBVol(ref volId, path, 3);
            CeFlushDBVol(ref volId);
            CeUnmountDBVol(ref volId);
        }
    }
}
