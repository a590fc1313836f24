/*
 * Round-trips Money's QIF and Time Management's CSV through the data mappers on a fresh database.
 * Each test builds known rows, exports them to a file, checks a few literal fragments of that
 * file, then imports it and exports again to compare. The QIF tests read their export and import
 * cultures from saved parameters, so decimal commas and day-first dates follow those parameters.
 * The CSV test sets the thread culture before building the database. Malformed QIF files must
 * raise the mapper's exceptions and leave no account behind.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.Util.Qif;
using Xunit;
using Action = LORVORIX.MPE.Domain.Action;

namespace LORVORIX.MPE.Tests
{
    // QIF export/import of an account (Money) and CSV export/import of entries (Time Management), through their mappers.
    public class QifCsvTests
    {
        /// <summary>
        /// Every transaction is dated in March 2024, so day must be 1 to 31; the callers pass 31, 1
        /// and 2, all inside the export range used below.
        /// </summary>
        private static Transaction NewTransaction(Account account, int day, string description, Action action, int categoryId, double amount, bool reconciled, string reference)
        {
            return new Transaction { AccountId = account.Id, Date = new DateTime(2024, 3, day), Description = description, Action = action,
                CategoryId = categoryId, Amount = amount, Reconciled = reconciled, Reference = reference, TransferSourceId = -1 };
        }

        [Fact]
        public void QifExportOfAnAccountImportsBackAsTheSameAccountInTheExportCulture()
        {
            using (new TestDatabase())
            {
                Profile profile = new Profile { Name = "Home" };
                ProfileMapper.Insert(profile);
                Currency euro = new Currency { Code = "EUR", Name = "Euro", IsLocal = true };
                CurrencyMapper.Insert(euro);
                Account bank = new Account { ProfileId = profile.Id, Name = "Bank", CurrencyId = euro.Id, OpeningBalance = 1000.25 };
                Account savings = new Account { ProfileId = profile.Id, Name = "Savings", CurrencyId = euro.Id };
                AccountMapper.Insert(bank);
                AccountMapper.Insert(savings);
                Category food = new Category { ParentId = -1, Name = "Food", Path = "Food", Type = CategoryType.Expense };
                CategoryMapper.Insert(food);
                // A reconciled debit with reference 42; in the export below it becomes the record
                // with T-1234,50, CX and N42.
                TransactionMapper.Insert(NewTransaction(bank, 31, "Market", Action.Debit, food.Id, 1234.5, true, "42"), CategoryType.Expense, -1, -1, null, 1);
                TransactionMapper.Insert(NewTransaction(bank, 1, "Refund", Action.Credit, food.Id, 12.75, false, ""), CategoryType.Expense, -1, -1, null, 1);
                // A transfer: its category is the destination's transfer category, and the insert
                // also gets the savings account and the bank's own transfer category; the savings
                // balance checked at the end depends on it.
                TransactionMapper.Insert(NewTransaction(bank, 2, "To savings", Action.Debit, CategoryMapper.LoadTransferCategory(savings.Id).Id, 300, false, ""),
                    CategoryType.Transfer, savings.Id, CategoryMapper.LoadTransferCategory(bank.Id).Id, null, 1);
                // Both cultures are German, so the export writes decimal commas and day.month.year
                // dates, and the import reads them back the same way.
                ParameterMapper.Save(new Param("MONEY_EXPORT_CULTURE_CODE", "de-DE"));
                ParameterMapper.Save(new Param("MONEY_IMPORT_CULTURE_CODE", "de-DE"));

                TransactionMapper.ExportQif(bank.Id, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), "bank.qif");
                string exported = File.ReadAllText("bank.qif");
                Assert.StartsWith("!Type:Bank", exported);
                // The opening balance 1000.25 is written with the export culture's decimal comma.
                Assert.Contains("T1000,25", exported);
                // Carriage returns are removed so the record matches whatever line ending the
                // export writes; it reads date, signed amount with two decimals, CX for
                // reconciled, N reference, P description, L category, then the ^ terminator.
                Assert.Contains("D31.03.2024\nT-1234,50\nCX\nN42\nPMarket\nLFood\n^", exported.Replace("\r", ""));
                // The source account is renamed before the import, yet the re-export of the
                // imported account must still equal the original text.
                bank.Name = "Old bank";
                AccountMapper.Update(bank);

                Account imported = TransactionMapper.ImportQif(profile.Id, "bank.qif");
                TransactionMapper.ExportQif(imported.Id, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), "imported.qif");
                // Compared as is, carriage returns included, so both exports must be byte for byte
                // the same.
                Assert.Equal(exported, File.ReadAllText("imported.qif"));
                bank = AccountMapper.Load(bank.Id);
                imported = AccountMapper.Load(imported.Id);
                // Both accounts are reloaded after the import so their balances reflect every
                // inserted transaction.
                Assert.Equal(new double[] { bank.ReconciledBalance, bank.WorthBalance }, new double[] { imported.ReconciledBalance, imported.WorthBalance });
                // 600 is two transfers of 300 into savings, which has no opening balance: the
                // original one and the one the import recreates from the file.
                Assert.Equal(600, AccountMapper.Load(savings.Id).WorthBalance);
            }
        }

        [Fact]
        public void QifWithoutHeaderOrWithAMalformedRecordIsRefusedAndLeavesNoAccount()
        {
            using (new TestDatabase())
            {
                Profile profile = new Profile { Name = "Home" };
                ProfileMapper.Insert(profile);
                CurrencyMapper.Insert(new Currency { Code = "EUR", Name = "Euro", IsLocal = true });
                ParameterMapper.Save(new Param("MONEY_IMPORT_CULTURE_CODE", "en-US"));

                // Each file fails for a different reason: no !Type header; a second record whose
                // day-first date the en-US import culture cannot read, after a valid first record;
                // a last record without its ^ terminator; an investment account type.
                File.WriteAllText("no-header.qif", "D3/31/2024\nT10\nPMarket\nLFood\n^\n");
                File.WriteAllText("bad-date.qif", "!Type:Bank\nD3/31/2024\nT10\nPOpening Balance\nL[Bank]\n^\nD31.03.2024\nT-5\nPMarket\nLFood\n^\n");
                File.WriteAllText("unterminated.qif", "!Type:Cash\nD3/31/2024\nT10\nPOpening Balance\nL[Bank]\n^\nD3/31/2024\nT-5\n");
                File.WriteAllText("invest.qif", "!Type:Invst\n");
                Assert.Throws<InvalidQifFormatException>(() => TransactionMapper.ImportQif(profile.Id, "no-header.qif"));
                Assert.Throws<InvalidQifFormatException>(() => TransactionMapper.ImportQif(profile.Id, "bad-date.qif"));
                Assert.Throws<InvalidQifFormatException>(() => TransactionMapper.ImportQif(profile.Id, "unterminated.qif"));
                Assert.Throws<UnsupportedAccountTypeException>(() => TransactionMapper.ImportQif(profile.Id, "invest.qif"));
                // Even bad-date.qif, which fails only after a valid first record, must leave no
                // partial account.
                Assert.Equal(0, AccountMapper.Count());
            }
        }

        [Fact]
        public void CsvExportOfEntriesImportsBackWithCommasQuotesAndLineBreaksInFields()
        {
            CultureInfo previous = Thread.CurrentThread.CurrentCulture;
            // Set before TestDatabase is built, because its constructor copies CurrentCulture into
            // the culture singleton; under French the comma is the decimal separator as well as
            // the CSV field separator.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                using (new TestDatabase())
                {
                    // The task name holds a comma and quotes, and the first comment holds quotes,
                    // a comma and a CRLF break, so the export must quote and escape them for the
                    // import to split fields correctly.
                    Task task = new Task { Name = "Design, \"first\" draft", Description = "" };
                    TaskMapper.Insert(task);
                    Project project = new Project { Name = "Site", Description = "" };
                    ProjectMapper.Insert(project);
                    DateTime day = new DateTime(2024, 3, 31);
                    EntryMapper.Insert(new Entry { Date = day, Type = EntryType.Reported, ProjectId = project.Id, TaskId = task.Id, Hours = new Hours(1.5), Comment = "Call \"Bob\", then\r\nmail" });
                    EntryMapper.Insert(new Entry { Date = day, Type = EntryType.Scheduled, ProjectId = project.Id, TaskId = task.Id, Hours = new Hours(2), Comment = "" });

                    EntryMapper.ExportCsv(day, day, -1, -1, true, "entries.csv");
                    // A field with a comma is wrapped in quotes and each inner quote is doubled.
                    Assert.Contains(",\"Design, \"\"first\"\" draft\",", File.ReadAllText("entries.csv"));
                    EntryMapper.Delete(1, false);
                    EntryMapper.Delete(2, false);
                    EntryMapper.ImportCsv("entries.csv");
                    EntryMapper.ExportCsv(day, day, -1, -1, true, "imported.csv");

                    // An identical re-export plus a count of two show that both entries came back
                    // with every field intact.
                    Assert.Equal(File.ReadAllText("entries.csv"), File.ReadAllText("imported.csv"));
                    Assert.Equal(2, EntryMapper.Count());
                }
            }
            finally
            {
                // Restored in finally so a failed assertion does not leave French on the thread
                // for the next test.
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }
    }
}
