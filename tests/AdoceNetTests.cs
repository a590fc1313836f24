using System;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;
using Xunit;

namespace LORVORIX.MPE.Tests
{
    // The Pocket Access dialect that the data layer writes, through the SQLite stand-in.
    public class AdoceNetTests
    {
        private static Connection CreateVersion1_0(TestDatabase database)
        {
            Connection connection = new Connection();
            connection.Open();
            connection.ExecuteNonQuery("CREATE DATABASE " + SqlParameterEncoder.Encode(TestDatabase.PATH));
            connection.Close();
            connection = new Connection();
            connection.Open(TestDatabase.PATH);
            TableList tables = LORVORIX.MPE.Database.v1_0.TableListFactory.CreateTableListInstance(connection);
            for (int i = 0; i < tables.Count; i++)
            {
                tables[i].Create();
                tables[i].InsertDefaultValues();
            }
            return connection;
        }

        [Fact]
        public void KeyGeneratorCountsPerKeyOnTablesWithOneIndexNameEach()
        {
            using (TestDatabase database = new TestDatabase(false))
            {
                Connection connection = CreateVersion1_0(database);
                Assert.Equal(1, KeyGenerator.Generate(connection, "Tasks"));
                Assert.Equal(2, KeyGenerator.Generate(connection, "Tasks"));
                Assert.Equal(1, KeyGenerator.Generate(connection, "Projects"));
                KeyGenerator generator = new KeyGenerator(connection, "Entries");
                Assert.Equal(1, generator.Generate());
                Assert.Equal(2, generator.Generate());
                generator.Terminate();
                Assert.Equal(3, KeyGenerator.Generate(connection, "Entries"));
                connection.Close();
            }
        }
    }
}
