/*
 * Rows go in through the mappers by FillBothPrograms, which AdoceNetTests also uses, and tables
 * are compared as text from Dump, which reads them through the connection that ConnectionSingleton
 * shares. Call reaches the non-public steps of MpeDatabase by reflection, so creation, upgrade and
 * version reading can run on a connection the test opens itself, before the mappers take over the
 * file. The two name lists split the tables between the time-management and money sides for the
 * reset check.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text;
using InTheHand.AdoceNet;
using LORVORIX.MPE.Database;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using Xunit;
using Action = LORVORIX.MPE.Domain.Action;

namespace LORVORIX.MPE.Tests
{
    // The database file: created at 1.4, upgraded from 1.0, compacted and reset, with the data of both programs.
    public class DatabaseTests
    {
        /// <summary>
        /// Keys must stay first: the reset test treats the first dump as the key table, the one
        /// time-management table whose rows change.
        /// </summary>
        private static readonly string[] TimeManagementTables = { "Keys", "Params", "EntryTypes", "Projects", "Tasks", "ProjectsTasks", "Entries", "Recurrences", "Cultures" };
        private static readonly string[] MoneyTables = { "Profiles", "Currencies", "Accounts", "Actions", "CategoryTypes", "Categories", "Transactions" };

        // Every row of a table, column by column.
        private static string Dump(string table)
        {
            StringBuilder rows = new StringBuilder();
            Recordset rs = new Recordset();
            rs.Open(table, ConnectionSingleton.Get(), LockType.ReadOnly);
            for (; !rs.EOF; rs.MoveNext(), rows.Append('\n'))
            {
                try
                {
                    // The column count is not asked for: the loop stops when the index passes the
                    // last field and its IndexOutOfRangeException ends the row, each field
                    // followed by '|' and each row by a newline.
                    for (int i = 0; ; i++) rows.Append(rs.Fields[i].Value).Append('|');
                }
                catch (IndexOutOfRangeException) { }
            }
            rs.Close();
            return rows.ToString();
        }

        private static object Call(string method, params object[] arguments)
        {
            // Parameter types come from the runtime types of the arguments, so none may be null;
            // the method runs on what CreateMpeDatabaseInstance returns at each call.
            return typeof(MpeDatabase).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, Array.ConvertAll(arguments, a => a.GetType()), null)
                .Invoke(MpeDatabase.CreateMpeDatabaseInstance(), arguments);
        }

        // A profile with an account and a split transaction; a project with a task and a week of recurring entries.
        internal static Account FillBothPrograms()
        {
            Profile profile = new Profile { Name = "Home" };
            ProfileMapper.Insert(profile);
            Currency currency = new Currency { Code = "EUR", Name = "Euro", IsLocal = true };
            CurrencyMapper.Insert(currency);
            Account account = new Account { ProfileId = profile.Id, Name = "Bank", CurrencyId = currency.Id, OpeningBalance = 100 };
            AccountMapper.Insert(account);
            Category category = new Category { ParentId = -1, Name = "Food", Path = "Food", Type = CategoryType.Expense };
            CategoryMapper.Insert(category);
            TransactionList split = new TransactionList();
            split.Add(new Transaction { CategoryId = category.Id, Amount = 12.5 });
            Transaction transaction = new Transaction { AccountId = account.Id, Date = DateTime.Today, Description = "Market", Action = Action.Debit, CategoryId = 0, Amount = 12.5 };
            // The parent carries CategoryId 0 with CategoryType.Split, and the list holds its one
            // part of 12.5 in Food.
            TransactionMapper.Insert(transaction, CategoryType.Split, -1, -1, split, 1);

            Task task = new Task { Name = "Design", Price = 40 };
            TaskMapper.Insert(task);
            Project project = new Project { Name = "Site", Amount = 250.5 };
            project.TaskList.Add(new ProjectTask { TaskId = task.Id, Price = 45 });
            ProjectMapper.Insert(project);
            Recurrence recurrence = new Recurrence { StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(6), Monday = true, Friday = true };
            EntryMapper.Insert(new Entry { Date = DateTime.Today, Type = EntryType.Reported, ProjectId = project.Id, TaskId = task.Id, Hours = new Hours(1.5), Comment = "", IsRecurring = true, Recurrence = recurrence });
            return account;
        }

        [Fact]
        public void NewDatabaseHoldsEveryTableAtVersion1_4AndBothProgramsData()
        {
            using (new TestDatabase())
            {
                Assert.Equal("1", ParameterMapper.Load("DATABASE_MAJOR_REVISION").Value);
                Assert.Equal("4", ParameterMapper.Load("DATABASE_MINOR_REVISION").Value);
                // The Cultures table is filled when the file is made, with one fr-FR row.
                Assert.True(CultureMapper.LoadSelectorList().Tables[0].Select("Code = 'fr-FR'").Length == 1);
                Account account = FillBothPrograms();

                DataTable transactions = TransactionMapper.LoadTransactionViewList(account.Id, DateTime.Today).Tables[0];
                // A split shows under the category name "Splitted".
                Assert.Equal("Splitted", transactions.Rows[0]["CategoryName"]);
                // Worth balance: opening 100 less the 12.5 debit gives 87.5.
                Assert.Equal(87.5, AccountMapper.Load(account.Id).WorthBalance);
                Assert.Equal(2, EntryMapper.LoadWeeklyViewList(DateTime.Today).Tables[0].Rows.Count);
                // The first project inserted gets Id 1.
                Assert.Equal(250.5, ProjectMapper.Load(1).Amount);
            }
        }

        [Fact]
        public void Version1_0DatabaseUpgradesTo1_4AndKeepsItsRows()
        {
            using (new TestDatabase(false))
            {
                Connection connection = new Connection();
                connection.Open(TestDatabase.PATH);
                // CreateTables at 1.0 builds the old schema; raw inserts then add rows with Id 7
                // in the old column layout, before UpdateTables brings the file to 1.4.
                Call("CreateTables", connection, new DatabaseVersion(1, 0));
                connection.ExecuteNonQuery("Insert Into Tasks(Id, Name, Description, Price) Values (7, 'Design', '', 40)");
                connection.ExecuteNonQuery("Insert Into Projects(Id, Name, PlannedHours, Internal, Amount, Closed, Description) Values (7, 'Site', 10, 0, 300, 0, '')");
                connection.ExecuteNonQuery("Insert Into Entries(Id, EntryDate, TypeId, ProjectId, TaskId, Hours, Comment, RecurringEntry, RecurrenceId) Values (7, "
                    + SqlParameterEncoder.Encode(DateTime.Today) + ", 2, 7, 7, 1.5, '', 0, -1)");

                Call("UpdateTables", connection, new DatabaseVersion(1, 4));
                Assert.Equal(new DatabaseVersion(1, 4), Call("GetVersion", connection));
                connection.Close();

                // The direct connection is closed first; from here the mappers read the file
                // through ConnectionSingleton.
                new ConnectionSingleton().Initialize();
                Entry entry = EntryMapper.Load(7);
                // The 1.0 row, written with RecurringEntry 0, reads back as neither recurring nor
                // recording.
                Assert.False(entry.IsRecurring || entry.IsRecording);
                Assert.Equal(1, EntryMapper.LoadDailyViewList(DateTime.Today).Tables[0].Rows.Count);
                Assert.Equal(300, ProjectMapper.Load(7).Amount);
                Assert.Equal(1, TaskMapper.Count());
                // Inserting after the upgrade must also work on a file that already holds rows
                // with Id 7.
                FillBothPrograms();
            }
        }

        [Fact]
        public void CompactKeepsEveryRowAndResetEmptiesOnlyTheMoneyTables()
        {
            using (new TestDatabase())
            {
                FillBothPrograms();
                // Dumps are taken before compacting and compared after it, table by table.
                string[] before = Array.ConvertAll(TimeManagementTables, Dump);
                string[] moneyBefore = Array.ConvertAll(MoneyTables, Dump);

                MpeDatabase.CreateMpeDatabaseInstance().Compact();
                Assert.Equal(before, Array.ConvertAll(TimeManagementTables, Dump));
                Assert.Equal(moneyBefore, Array.ConvertAll(MoneyTables, Dump));

                MpeDatabase.CreateMpeDatabaseInstance().ResetMoneyTables();
                // Profiles, accounts, currencies, transactions and categories all read empty after
                // the reset.
                Assert.Equal(0, ProfileMapper.LoadViewList().Tables[0].Rows.Count + AccountMapper.Count() + CurrencyMapper.Count() + TransactionMapper.Count() + CategoryMapper.Count());
                string[] after = Array.ConvertAll(TimeManagementTables, Dump);
                // after[0] is the Keys dump: the reset drops the Accounts key row, so that dump is
                // swapped for the old one before the remaining time-management tables are compared
                // unchanged.
                Assert.DoesNotContain("Accounts", after[0]);
                after[0] = before[0];
                Assert.Equal(before, after);
                // With its key gone, the next account again starts at Id 1.
                Assert.Equal(1, FillBothPrograms().Id);
            }
        }

        [Fact]
        public void ProfilesAreAddedRenamedListedByNameAndDeletedWithTheirAccounts()
        {
            using (new TestDatabase())
            {
                Account account = FillBothPrograms();
                Profile work = new Profile { Name = "Work" };
                ProfileMapper.Insert(work);
                work.Name = "Business";
                ProfileMapper.Update(work);

                DataTable profiles = ProfileMapper.LoadSelectorList().Tables[0];
                // The selector list is sorted by name, so the renamed "Business" comes before
                // "Home".
                Assert.Equal("Business", (string) profiles.Rows[0]["Name"]);
                Assert.Equal(work.Id, (int) profiles.Rows[0]["Id"]);
                Assert.Equal("Home", ProfileMapper.Load(account.ProfileId).Name);

                // Deleting Home takes its account and that account's transactions with it, leaving
                // Business alone.
                Assert.True(ProfileMapper.Delete(account.ProfileId));
                Assert.Equal(1, ProfileMapper.LoadViewList().Tables[0].Rows.Count);
                Assert.Equal(0, AccountMapper.Count() + TransactionMapper.Count());
            }
        }
    }
}
