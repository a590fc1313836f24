/*
 * Runs SQL as the data layer writes it through the InTheHand.AdoceNet connection and checks the
 * rows that come back. A private helper builds a version 1.0 file table by table over a fresh
 * connection. The other tests go through the mappers on a database set up by TestDatabase and
 * filled by DatabaseTests.FillBothPrograms. They cover key numbering per table, date literals and
 * bracket escapes in LIKE patterns, and updates that add and remove project tasks.
 */
using System;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using Xunit;
using Action = LORVORIX.MPE.Domain.Action;

namespace LORVORIX.MPE.Tests
{
    // The Pocket Access dialect that the data layer writes, through the SQLite stand-in.
    public class AdoceNetTests
    {
        /// <summary>
        /// Opening without a path is enough at first, because the connection answers CREATE
        /// DATABASE by creating the named file alone; the file is then reopened by path, and each
        /// table of the 1.0 list is created and filled with its default rows in list order.
        /// </summary>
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
                // Keys count per table: Tasks gives 1 then 2, while Projects starts over at 1.
                Assert.Equal(1, KeyGenerator.Generate(connection, "Tasks"));
                Assert.Equal(2, KeyGenerator.Generate(connection, "Tasks"));
                Assert.Equal(1, KeyGenerator.Generate(connection, "Projects"));
                // An instance keeps drawing for one table; after Terminate the static call goes on
                // at 3, so the two numbers the instance drew stay used.
                KeyGenerator generator = new KeyGenerator(connection, "Entries");
                Assert.Equal(1, generator.Generate());
                Assert.Equal(2, generator.Generate());
                generator.Terminate();
                Assert.Equal(3, KeyGenerator.Generate(connection, "Entries"));
                connection.Close();
            }
        }

        [Fact]
        public void DateLiteralsAndLikeEscapesFindTheTransactionsAsWritten()
        {
            using (new TestDatabase())
            {
                Account account = DatabaseTests.FillBothPrograms();
                Category food = new Category { ParentId = -1, Name = "Meals", Path = "Meals", Type = CategoryType.Expense };
                CategoryMapper.Insert(food);
                string[] descriptions = { "50% off", "50 off", "[sale]" };
                for (int i = 0; i < descriptions.Length; i++)
                {
                    // The three descriptions fall on today minus 3, 2 and 1 days in that order,
                    // next to the transaction of today from FillBothPrograms.
                    TransactionMapper.Insert(new Transaction { AccountId = account.Id, Date = DateTime.Today.AddDays(i - 3), Description = descriptions[i],
                        Action = Action.Credit, CategoryId = food.Id, Amount = 1 }, CategoryType.Expense, -1, -1, null, 1);
                }

                // The % is matched as itself: if it were a wildcard, "50 off" of two days ago
                // would be the nearer earlier match.
                Assert.Equal(DateTime.Today.AddDays(-3), TransactionMapper.FindPreviousDate(account.Id, DateTime.Today, "50%"));
                // The brackets are searched as written, and yesterday's "[sale]" is found.
                Assert.Equal(DateTime.Today.AddDays(-1), TransactionMapper.FindNextDate(account.Id, DateTime.Today.AddDays(-3), "[sale]"));
                // Today's own transaction is skipped: the previous date with transactions is
                // yesterday.
                Assert.Equal(DateTime.Today.AddDays(-1), TransactionMapper.GetPreviousDateWithTransactions(account.Id, DateTime.Today));
                Assert.Equal("50 off", TransactionMapper.LoadTransactionViewList(account.Id, DateTime.Today.AddDays(-2)).Tables[0].Rows[0]["Description"]);
                Assert.Equal(DateTime.MinValue, TransactionMapper.Load(1).StopAfter);
            }
        }

        [Fact]
        public void UpdatesThroughPartialSelectsAndDeletesWhileIterating()
        {
            using (new TestDatabase())
            {
                DatabaseTests.FillBothPrograms();
                Task task = TaskMapper.Load(1);
                task.Name = "Review";
                task.Price = 60;
                TaskMapper.Update(task);
                Project project = ProjectMapper.Load(1);
                project.TaskList.Add(new ProjectTask { TaskId = 2, Price = 10 });
                ProjectMapper.Update(project);
                Assert.Equal(2, ProjectMapper.Load(1).TaskList.Count);

                project.TaskList.RemoveAt(0);
                ProjectMapper.Update(project);
                Assert.Equal(2, ProjectMapper.Load(1).TaskList[0].TaskId);
                Assert.Single(ProjectMapper.Load(1).TaskList);
                Assert.Equal("Review", TaskMapper.Load(1).Name);
                Assert.Equal(60, TaskMapper.Load(1).Price);
            }
        }
    }
}
