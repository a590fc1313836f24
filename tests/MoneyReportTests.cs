/*
 * Tests the money reports, the QIF export and the QIF import against one fixed data set that
 * Populate builds, read both through MoneyReportMapper and through the forms that show or exchange
 * it. Populate stores the ids it makes in instance fields that the tests pass as filters. The
 * forms are driven without user input, by setting their private controls and calling their
 * mediators through Field.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.UI;
using LORVORIX.MPE.UI.Money;
using LORVORIX.MPE.Util;
using Xunit;
using Action = LORVORIX.MPE.Domain.Action;

namespace LORVORIX.MPE.Tests
{
    public class MoneyReportTests
    {
        /// <summary>
        /// Every check uses the month of March 2024, which leaves out the April transaction.
        /// </summary>
        private static readonly DateTime March1 = new DateTime(2024, 3, 1), March31 = new DateTime(2024, 3, 31);
        /// <summary>
        /// Ids that Populate fills in; -1 passed in their place means no filter in the mapper calls
        /// below.
        /// </summary>
        private int profile, bank, dollars, salary, food, restaurant;

        // Profile Home: Bank (local EUR, opening 100), Dollars (USD, 2 for 1 EUR, opening 50 USD). In March 2024, in Bank:
        // salary +1000 (reconciled), restaurant -30, a transfer of 100 EUR (200 USD) to Dollars; in Dollars: food -20 USD.
        // In April, food -5 in Bank.
        private void Populate()
        {
            // The shared parameter list is replaced with a newly built one before the inserts that
            // follow.
            new ParamListSingleton(new ParamList());
            CurrencyMapper.Insert(new Currency { Code = "EUR", Name = "Euro", IsLocal = true });
            Currency usd = new Currency { Code = "USD", Name = "Dollar", Rate = 2 };
            CurrencyMapper.Insert(usd);
            Profile home = new Profile { Name = "Home" };
            ProfileMapper.Insert(home);
            profile = home.Id;
            salary = Category("Salary", -1, CategoryType.Income, "Salary");
            food = Category("Food", -1, CategoryType.Expense, "Food");
            restaurant = Category("Restaurant", food, CategoryType.Expense, "Food:Restaurant");
            bank = Account("Bank", CurrencyMapper.LoadLocalCurrency().Id, 100);
            dollars = Account("Dollars", usd.Id, 50);
            Insert(bank, new DateTime(2024, 3, 1), Action.Credit, salary, 1000, true);
            Insert(bank, new DateTime(2024, 3, 5), Action.Debit, restaurant, 30, false);
            Insert(dollars, new DateTime(2024, 3, 10), Action.Debit, food, 20, false);
            Insert(bank, new DateTime(2024, 4, 1), Action.Debit, food, 5, false);
            // The transfer is a debit of 100 in Bank on the transfer category of Dollars, and the
            // insert is also given the Dollars account and the transfer category of Bank.
            Transaction transfer = New(bank, new DateTime(2024, 3, 15), Action.Debit, CategoryMapper.LoadTransferCategory(dollars).Id, 100, false);
            TransactionMapper.Insert(transfer, CategoryType.Transfer, dollars, CategoryMapper.LoadTransferCategory(bank).Id, null, 2);
        }

        private static int Category(string name, int parentId, CategoryType type, string path)
        {
            Category category = new Category { Name = name, ParentId = parentId, Type = type, Path = path };
            CategoryMapper.Insert(category);
            return category.Id;
        }

        private int Account(string name, int currencyId, double openingBalance)
        {
            // Every text field and contact detail is set to an empty string rather than left null.
            Account account = new Account { Name = name, ProfileId = profile, CurrencyId = currencyId, IconId = 1, OpeningBalance = openingBalance,
                NameOfDebit = "", NameOfCredit = "", AccountNumber = "" };
            account.ContactPerson.FirstName = account.ContactPerson.LastName = account.ContactPerson.PhoneNumber = account.ContactPerson.EmailAddress = "";
            AccountMapper.Insert(account);
            return account.Id;
        }

        private static Transaction New(int accountId, DateTime date, Action action, int categoryId, double amount, bool reconciled)
        {
            // The description is "T" and the category id, which the QIF export test looks for as
            // the payee.
            return new Transaction { AccountId = accountId, Date = date, Description = "T" + categoryId, Action = action, CategoryId = categoryId,
                Amount = amount, Reconciled = reconciled, Reference = "", TransferSourceId = -1, SplitId = -1 };
        }

        private static void Insert(int accountId, DateTime date, Action action, int categoryId, double amount, bool reconciled)
        {
            TransactionMapper.Insert(New(accountId, date, action, categoryId, amount, reconciled), CategoryType.Income, -1, -1, null, 1);
        }

        private static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static string Rows(DataTable table, string format, params string[] columns)
        {
            string text = "";
            foreach (DataRow row in table.Rows)
            {
                // Each row becomes the format filled with the named columns and a ';', as in
                // "Salary 1000;".
                text += string.Format(format, Array.ConvertAll(columns, c => row[c])) + ";";
            }
            return text;
        }

        [Fact]
        public void ReportFiguresAreTheRangesTransactionsInLocalCurrencyByCategoryOrTransaction()
        {
            using (new TestDatabase())
            {
                Populate();
                // All profiles and accounts: 20 USD of food counts 10 at the rate of 2, and the
                // transfer appears as 100 under Bank and -100 under Dollars.
                Assert.Equal("Salary 1000;Food 10;Food:Restaurant 30;Bank 100;Dollars -100;",
                    Rows(MoneyReportMapper.GenerateProfitAndLossReport(-1, -1, March1, March31).Tables[0], "{0} {1}", "Path", "Amount"));
                // A parent is shown for its sub-category, with what is its own
                Assert.Equal("Food 0;Restaurant 30;Dollars -100;",
                    Rows(MoneyReportMapper.GenerateProfitAndLossReport(profile, bank, new DateTime(2024, 3, 2), March31).Tables[0], "{0} {1}", "Name", "Amount"));

                DataTable transactions = MoneyReportMapper.GenerateTransactionsReport(profile, -1, March1, March31, -1, 0, TransactionState.All, 100).Tables[0];
                Assert.Equal(5, transactions.Rows.Count);
                // 1000 - 30 - 10 - 100 + 100 = 960, the two sides of the transfer cancelling.
                Assert.Equal(960.0, (double)transactions.Compute("Sum(TransactionAmount)", ""));
                // The dollar account sorted by date: food of March 10 as -10, then the incoming
                // transfer as 100.
                Assert.Equal("Dollars -10;Dollars 100;", Rows(new DataView(MoneyReportMapper.GenerateTransactionsReport(-1, dollars, March1, March31, -1, 0, TransactionState.All, 100).Tables[0], "", "TransactionDate", DataViewRowState.CurrentRows).ToTable(), "{0} {1}", "AccountName", "TransactionAmount"));
                // Debits are the restaurant, the food and the outgoing transfer.
                Assert.Equal(3, MoneyReportMapper.GenerateTransactionsReport(-1, -1, March1, March31, -1, Action.Debit, TransactionState.All, 100).Tables[0].Rows.Count);
                Assert.Equal("1000;", Rows(MoneyReportMapper.GenerateTransactionsReport(-1, -1, March1, March31, -1, 0, TransactionState.Reconciled, 100).Tables[0], "{0}", "TransactionAmount"));
                Assert.Equal("-30;", Rows(MoneyReportMapper.GenerateTransactionsReport(-1, -1, March1, March31, restaurant, 0, TransactionState.NotReconciled, 100).Tables[0], "{0}", "TransactionAmount"));
            }
        }

        /// <summary>
        /// Net worth to March 31: Bank 100 + 1000 - 30 - 100 = 970, Dollars 25 + 100 - 10 = 115
        /// once its 50 USD opening becomes 25, 1085 together.
        /// </summary>
        [Theory]
        [InlineData(MoneyReport.NetWorth, 1085.0)]
        [InlineData(MoneyReport.ProfitAndLoss, 960.0)]
        [InlineData(MoneyReport.Transactions, 960.0)]
        public void EachReportOfTheFiltersFormShowsItsTotalOverTheSavedRange(MoneyReport report, double total)
        {
            using (new TestDatabase())
            {
                Populate();
                string name = report == MoneyReport.NetWorth ? "NET_WORTH" : report == MoneyReport.ProfitAndLoss ? "PROFIT_AND_LOSS" : "TRANSACTIONS";
                // The saved range is Custom from March 1 to March 31, under parameter names built
                // from the report, such as MONEY_NET_WORTH_REPORT_FROM.
                ParameterManager.Save(new Param("MONEY_" + name + "_REPORT_RANGE", ((int)LORVORIX.MPE.UI.Money.Range.Custom).ToString()));
                ParameterManager.Save(new Param("MONEY_" + name + "_REPORT_FROM", March1.Ticks.ToString()));
                ParameterManager.Save(new Param("MONEY_" + name + "_REPORT_TO", March31.Ticks.ToString()));
                ReportFiltersForm form = new ReportFiltersForm(new Form(), report);
                string html = null;
                Timer timer = new Timer { Interval = 50 };
                // The timer ticks while ShowReport runs: it copies the HTML of the first
                // ReportForm it finds, once, and closes that form through BeginInvoke so that
                // ShowReport can return.
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (open is ReportForm && html == null)
                        {
                            html = ((HtmlViewer)Field(open, "htmlViewerReport")).HtmlString;
                            open.BeginInvoke((MethodInvoker)open.Close);
                        }
                    }
                };
                timer.Start();
                ((ReportFiltersMediator)Field(form, "mediator")).ShowReport(new CancelEventArgs());
                timer.Dispose();
                form.Dispose();
                // The header shows the range and the last row the total, formatted by Formator.
                Assert.Contains("From " + March1.ToShortDateString() + " to " + March31.ToShortDateString(), html);
                Assert.EndsWith("<b>Total</b></td><td align=\"right\"><b>" + Formator.Format(total) + "</b></td></tr></table></font></body></html>", html);
            }
        }

        [Fact]
        public void ExportQifWritesTheAccountsTransactionsOfTheDatesInTheExportCulture()
        {
            using (TestDatabase database = new TestDatabase())
            {
                Populate();
                // The fr-FR culture gives day-first dates and decimal commas, as in D01/03/2024
                // and T1000,00.
                ParameterMapper.Save(new Param("MONEY_EXPORT_CULTURE_CODE", "fr-FR"));
                string path = Path.Combine(database.Folder, "bank.qif");
                // The first account in the box, which the assertions show is Bank, is exported for
                // March into the test folder.
                ExportQifForm form = new ExportQifForm(new Form());
                ((ComboBox)Field(form, "comboBoxAccount")).SelectedIndex = 0;
                ((LORVORIX.MPE.UI.DateTimePicker)Field(form, "dateTimePickerFrom")).Value = March1;
                ((LORVORIX.MPE.UI.DateTimePicker)Field(form, "dateTimePickerTo")).Value = March31;
                ((TextBox)Field(form, "textBoxFile")).Text = path;
                ((ExportQifMediator)Field(form, "mediator")).ExportAndQuit();
                form.Dispose();
                string qif = File.ReadAllText(path);
                Assert.StartsWith("!Type:Bank", qif);
                // Line ends are made \r\n first, so the check holds whatever Environment.NewLine
                // is; the opening balance comes first, marked X and linked to [Bank], and the
                // reconciled salary is marked X too.
                Assert.Contains("T100,00\r\nCX\r\nPOpening Balance\r\nL[Bank]\r\n^\r\nD01/03/2024\r\nT1000,00\r\nCX\r\n", qif.Replace(Environment.NewLine, "\r\n"));
                // Restaurant's payee is the description from New and its category the name, not
                // the path.
                Assert.Contains("T-30,00\r\nPT" + restaurant + "\r\nLRestaurant\r\n", qif.Replace(Environment.NewLine, "\r\n"));
                Assert.Contains("T-100,00\r\nPT", qif.Replace(Environment.NewLine, "\r\n"));
                Assert.Contains("L[Dollars]", qif);
                // The April food of 5 lies outside the range.
                Assert.DoesNotContain("T-5,00", qif);
            }
        }

        [Fact]
        public void ImportQifMakesTheFilesAccountInTheChosenProfileWithItsTransactions()
        {
            using (TestDatabase database = new TestDatabase())
            {
                Populate();
                // The en-US culture reads 3/1/2024 as March 1 and 100.00 with a decimal point.
                ParameterMapper.Save(new Param("MONEY_IMPORT_CULTURE_CODE", "en-US"));
                string path = Path.Combine(database.Folder, "cash.qif");
                // The opening balance record links to [Cash], the account that is then found by
                // that name in the profile, with 100 and a lunch of 12.50 in Food.
                File.WriteAllText(path, "!Type:Cash\nD3/1/2024\nT100.00\nCX\nPOpening Balance\nL[Cash]\n^\nD3/2/2024\nT-12.50\nPLunch\nLFood\n^\n");
                ImportQifForm form = new ImportQifForm(new Form());
                ((TextBox)Field(form, "textBoxFile")).Text = path;
                ((ImportQifMediator)Field(form, "mediator")).ImportAndQuit();
                form.Dispose();
                Account cash = AccountMapper.Find(profile, "Cash");
                Assert.Equal(87.5, cash.WorthBalance);
                // Commas become points so the check holds in any culture the test runs under.
                Assert.Equal("Lunch Food 12.5;", Rows(TransactionMapper.LoadTransactionViewList(cash.Id, new DateTime(2024, 3, 2)).Tables[0], "{0} {1} {2}", "Description", "CategoryName", "Amount").Replace(",", "."));
            }
        }
    }
}
