/*
 * Opens the application's database connection. When the file is missing it creates the database
 * and its tables; when the file is older than the library's schema version 1.4 it upgrades the
 * schema one step at a time. CreateConnectionInstance drives this through abstract hooks for the
 * existence check, deployment, connection string and version lookup, and CreateMpeDatabaseInstance
 * always supplies a PocketAccessMpeDatabase for them. Each schema version has its own table-list
 * factory, and each version branch picks one by exact version match. The database version is read
 * once per instance and cached in currentDatabaseVersion, which UpdateTables, CopyData and
 * ResetMoneyTables share.
 */
using LORVORIX.MPE.Database.v1_1;
using LORVORIX.MPE.Database.v1_2;
using LORVORIX.MPE.Database.v1_3;
using LORVORIX.MPE.Database.v1_4;
using InTheHand.AdoceNet;
using System.Windows.Forms;

namespace LORVORIX.MPE.Database
{
    public abstract class MpeDatabase
    {
        /// <summary>
        /// Schema version this code creates and expects: a new database is built at this version,
        /// and an existing file at another version is either upgraded to it or rejected.
        /// </summary>
        private static DatabaseVersion currentDllVersion
            = new DatabaseVersion(1, 4);
        /// <summary>
        /// Cache of the opened database's version. It stays null until first needed, is then filled
        /// by GetVersion and is reused for every later check on this instance.
        /// </summary>
        private DatabaseVersion currentDatabaseVersion;

        public abstract void Flush();
        public abstract void Compact();
        protected abstract bool IsExist();
        protected abstract string GetConnectionString();
        protected abstract DatabaseVersion GetVersion(Connection connection);
        protected abstract void Deploy();

        public static MpeDatabase CreateMpeDatabaseInstance()
        {
            return new PocketAccessMpeDatabase();
        }

        /// <summary>
        /// Returns an open connection that the caller owns. A missing file is deployed and then
        /// filled with version 1.4 tables and their default rows; an existing file has its version
        /// checked before the connection is handed back.
        /// </summary>
        public static Connection CreateConnectionInstance()
        {
            MpeDatabase mpeDatabase = MpeDatabase.CreateMpeDatabaseInstance();

            // When database does not exist, CONNECTION use is opened after the database is made.
            bool exist = mpeDatabase.IsExist();
            // Existence is sampled before Deploy runs, so the later branch still knows whether to
            // create tables or check the version.
            if (!exist)
            {
                mpeDatabase.Deploy();
            }

            Connection connection = new Connection();
            connection.Open(mpeDatabase.GetConnectionString());

            // Checking the version of an existing database
            if (exist)
            {
                DatabaseVersion fileVersion = mpeDatabase.GetVersion(connection);

                // When IsNewVersion holds for the file's version, the user may choose to upgrade;
                // declining closes the connection and throws VersionNotCompatibleException. Any
                // other version that differs from 1.4 is rejected in the same way without asking.
                if (currentDllVersion.IsNewVersion(fileVersion))
                {
                    if (NewDatabaseVersionMessageBox.Show() == DialogResult.Yes)
                    {
                        // Repaint the screen after the message box is closed.
                        Application.DoEvents();

                        // Upgrades pass through each intermediate version; for example, a 1.1 file
                        // runs UpdateTo1_2, UpdateTo1_3 and then UpdateTo1_4.
                        mpeDatabase.UpdateTables(connection, currentDllVersion);
                    }
                    else
                    {
                        // The connection is closed before throwing because the caller never
                        // receives it and so cannot close it.
                        connection.Close();
                        throw new VersionNotCompatibleException();
                    }
                }
                else if (!currentDllVersion.Equals(fileVersion))
                {
                    connection.Close();
                    throw new VersionNotCompatibleException();
                }
            }
            else
            {
                // A freshly deployed file has no tables, so every table in the 1.4 list is created
                // and seeded with its default rows.
                mpeDatabase.CreateTables(connection, currentDllVersion);
            }
            return connection;
        }

        /// <summary>
        /// Works on the shared singleton connection rather than opening a new one.
        /// </summary>
        public void ResetMoneyTables()
        {
            ResetMoneyTables(ConnectionSingleton.Get());
        }

        protected void CreateTables(Connection connection, DatabaseVersion version)
        {
            CreateTables(connection, version, true);
        }

        /// <summary>
        /// Builds the table list for exactly the given version and creates each table in list
        /// order. With insertDefaultValue false the tables stay empty, which is what Compact needs
        /// before copying rows in. An unlisted version such as 1.5 throws UnknownVersionException
        /// before any table is created.
        /// </summary>
        protected void CreateTables(Connection connection, DatabaseVersion version, bool insertDefaultValue)
        {
            TableList tables;
            if (version.Equals(new DatabaseVersion(1, 0)))
            {
                tables = LORVORIX.MPE.Database.v1_0.TableListFactory.CreateTableListInstance(connection);
            }
            else if (version.Equals(new DatabaseVersion(1, 1)))
            {
                tables = LORVORIX.MPE.Database.v1_1.TableListFactory.CreateTableListInstance(connection);
            }
            else if (version.Equals(new DatabaseVersion(1, 2)))
            {
                tables = LORVORIX.MPE.Database.v1_2.TableListFactory.CreateTableListInstance(connection);
            }
            else if (version.Equals(new DatabaseVersion(1, 3)))
            {
                tables = LORVORIX.MPE.Database.v1_3.TableListFactory.CreateTableListInstance(connection);
            }
            else if (version.Equals(new DatabaseVersion(1, 4)))
            {
                tables = LORVORIX.MPE.Database.v1_4.TableListFactory.CreateTableListInstance(connection);
            }
            else
            {
                throw new UnknownVersionException();
            }
            // Tables are created in the order the factory lists them, so that ordering decides
            // which table exists first.
            for (int i = 0; i < tables.Count; ++i)
            {
                Table table = tables[i];

                // Create Table
                table.Create();
                if (insertDefaultValue)
                {
                    table.InsertDefaultValues();
                }
            }
        }

        /// <summary>
        /// Applies the upgrade steps from the cached database version up to toVersion in ascending
        /// order, because each step alters the tables as the previous step left them. Only upward
        /// pairs ending at 1.1 through 1.4 are listed, so equal versions and downgrades fall
        /// through to UnknownVersionException.
        /// </summary>
        protected void UpdateTables(Connection connection, DatabaseVersion toVersion)
        {
            // The cache is filled only once, so after the upgrade steps run it still holds the
            // starting version.
            if (currentDatabaseVersion == null)
            {
                currentDatabaseVersion = GetVersion(connection);
            }
            if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 0)) && toVersion.Equals(new DatabaseVersion(1, 1)))
            {
                UpdateTo1_1(connection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 0)) && toVersion.Equals(new DatabaseVersion(1, 2)))
            {
                UpdateTo1_1(connection);
                UpdateTo1_2(connection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 1)) && toVersion.Equals(new DatabaseVersion(1, 2)))
            {
                UpdateTo1_2(connection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 0)) && toVersion.Equals(new DatabaseVersion(1, 3)))
            {
                UpdateTo1_1(connection);
                UpdateTo1_2(connection);
                UpdateTo1_3(connection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 1)) && toVersion.Equals(new DatabaseVersion(1, 3)))
            {
                UpdateTo1_2(connection);
                UpdateTo1_3(connection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 2)) && toVersion.Equals(new DatabaseVersion(1, 3)))
            {
                UpdateTo1_3(connection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 0)) && toVersion.Equals(new DatabaseVersion(1, 4)))
            {
                UpdateTo1_1(connection);
                UpdateTo1_2(connection);
                UpdateTo1_3(connection);
                UpdateTo1_4(connection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 1)) && toVersion.Equals(new DatabaseVersion(1, 4)))
            {
                UpdateTo1_2(connection);
                UpdateTo1_3(connection);
                UpdateTo1_4(connection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 2)) && toVersion.Equals(new DatabaseVersion(1, 4)))
            {
                UpdateTo1_3(connection);
                UpdateTo1_4(connection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 3)) && toVersion.Equals(new DatabaseVersion(1, 4)))
            {
                UpdateTo1_4(connection);
            }
            else
            {
                throw new UnknownVersionException();
            }
        }

        /// <summary>
        /// Copies every table's rows from the source connection to the target connection. It uses
        /// the table list for the source's version, so the columns it reads match what the source
        /// holds. Compact creates the matching target tables before calling this.
        /// </summary>
        protected void CopyData(Connection fromConnection, Connection toConnection)
        {
            if (currentDatabaseVersion == null)
            {
                currentDatabaseVersion = GetVersion(fromConnection);
            }
            TableList tables;
            if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 0)))
            {
                tables = LORVORIX.MPE.Database.v1_0.TableListFactory.CreateTableListInstance(fromConnection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 1)))
            {
                tables = LORVORIX.MPE.Database.v1_1.TableListFactory.CreateTableListInstance(fromConnection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 2)))
            {
                tables = LORVORIX.MPE.Database.v1_2.TableListFactory.CreateTableListInstance(fromConnection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 3)))
            {
                tables = LORVORIX.MPE.Database.v1_3.TableListFactory.CreateTableListInstance(fromConnection);
            }
            else if (currentDatabaseVersion.Equals(new DatabaseVersion(1, 4)))
            {
                tables = LORVORIX.MPE.Database.v1_4.TableListFactory.CreateTableListInstance(fromConnection);
            }
            else
            {
                throw new UnknownVersionException();
            }
            for (int i = 0; i < tables.Count; ++i)
            {
                tables[i].CopyData(toConnection);
            }
        }

        /// <summary>
        /// Drops and recreates the money tables with their default rows, which erases their data;
        /// every delete runs before any create. The test admits versions 1.1 and later only.
        /// Version 1.0 fails the minor check and the major-above-1 check, so nothing happens; 1.3
        /// passes the first check, and 2.0 passes the second.
        /// </summary>
        protected void ResetMoneyTables(Connection connection)
        {
            if (currentDatabaseVersion == null)
            {
                currentDatabaseVersion = GetVersion(connection);
            }
            if ((currentDatabaseVersion.MajorRevision >= 1 && currentDatabaseVersion.MinorRevision >= 1)
                || currentDatabaseVersion.MajorRevision > 1)
            {
                TableList tables = CreateMoneyTableListInstance(connection);

                // Deleting all tables
                for (int i = 0; i < tables.Count; ++i)
                {
                    tables[i].Delete();
                }
                // Creating all tables
                for (int i = 0; i < tables.Count; ++i)
                {
                    tables[i].Create();
                    tables[i].InsertDefaultValues();
                }
            }
        }

        /// <summary>
        /// Lets subclasses read and fill the version cache; PocketAccessMpeDatabase.GetVersion
        /// stores its parsed result here.
        /// </summary>
        protected DatabaseVersion CurrentDatabaseVersion
        {
            set
            {
                this.currentDatabaseVersion = value;
            }
            get
            {
                return currentDatabaseVersion;
            }
        }

        /// <summary>
        /// Chooses the money table list by the library version, not by the database's version. With
        /// currentDllVersion at 1.4, the 1.4 factory is always the one used.
        /// </summary>
        private static TableList CreateMoneyTableListInstance(Connection connection)
        {
            if (currentDllVersion.Equals(new DatabaseVersion(1, 1)))
            {
                return LORVORIX.MPE.Database.v1_1.TableListFactory.CreateMoneyTableListInstance(connection);
            }
            if (currentDllVersion.Equals(new DatabaseVersion(1, 2)))
            {
                return LORVORIX.MPE.Database.v1_2.TableListFactory.CreateMoneyTableListInstance(connection);
            }
            if (currentDllVersion.Equals(new DatabaseVersion(1, 3)))
            {
                return LORVORIX.MPE.Database.v1_3.TableListFactory.CreateMoneyTableListInstance(connection);
            }
            if (currentDllVersion.Equals(new DatabaseVersion(1, 4)))
            {
                return LORVORIX.MPE.Database.v1_4.TableListFactory.CreateMoneyTableListInstance(connection);
            }
            throw new UnknownVersionException();
        }

        private void UpdateTo1_1(Connection connection)
        {
            TableList tables = LORVORIX.MPE.Database.v1_1.TableListFactory.CreateTableListInstance(connection);
            Update(connection, tables);
        }

        private void UpdateTo1_2(Connection connection)
        {
            TableList tables = LORVORIX.MPE.Database.v1_2.TableListFactory.CreateTableListInstance(connection);
            Update(connection, tables);
        }

        private void UpdateTo1_3(Connection connection)
        {
            TableList tables = LORVORIX.MPE.Database.v1_3.TableListFactory.CreateTableListInstance(connection);
            Update(connection, tables);
        }

        private void UpdateTo1_4(Connection connection)
        {
            TableList tables = LORVORIX.MPE.Database.v1_4.TableListFactory.CreateTableListInstance(connection);
            Update(connection, tables);
        }

        /// <summary>
        /// Each table in the target version's list is either new in that version, in which case it
        /// is created and seeded, or already present, in which case its own Update alters it in
        /// place.
        /// </summary>
        private void Update(Connection connection, TableList tables)
        {
            for (int i = 0; i < tables.Count; ++i)
            {
                Table table = tables[i];

                if (table.IsNew())
                {
                    table.Create();
                    table.InsertDefaultValues();
                }
                else
                {
                    table.Update();
                }
            }
        }
    }
}
