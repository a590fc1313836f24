/*
 * Drives Money end to end through its real Windows Forms, mostly against a fresh TestDatabase,
 * reading and setting private controls by reflection and checking both screen text and what the
 * mappers load back. Answer is the core: it runs an action that opens modal dialogs and message
 * boxes, while a timer ticking inside their message loops hands each new form to the next scripted
 * answer. Start builds the main window as the program's Main does, and Fill and
 * StartOnTransactions seed a euro and dollar profile. Tests that open the main window close it
 * with Quit in a finally, before their TestDatabase is disposed. Most worked amounts follow from
 * the dollar rate of 1.25 to the euro.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.UI;
using LORVORIX.MPE.UI.Money;
using LORVORIX.MPE.Util;
using Xunit;
using Action = LORVORIX.MPE.Domain.Action;
using DateTimePicker = LORVORIX.MPE.UI.DateTimePicker;

namespace LORVORIX.MPE.Tests
{
    // Money's jobs from its start, through its forms and mediators; each dialog and message box is answered as the user would.
    public class MoneyTests
    {
        /// <summary>
        /// Reads a private instance field by reflection, so tests reach designer-built controls by
        /// their field name; a name that does not exist makes GetField return null, and the call
        /// then throws NullReferenceException.
        /// </summary>
        private static T Get<T>(object owner, string field)
        {
            return (T) owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// PerformClick raises the item's Click event without opening the menu.
        /// </summary>
        private static void Click(object form, string menuItem)
        {
            Get<MenuItem>(form, menuItem).PerformClick();
        }

        // Runs the action; each form that comes up meanwhile is handed in turn to the next answer, which fills and closes it.
        private static void Answer(MethodInvoker action, params Action<Form>[] answers)
        {
            // Forms already open when the action starts, such as the main window or a parent
            // dialog, are marked seen, so only forms opened by the action get answers.
            ArrayList seen = new ArrayList(Application.OpenForms);
            // next counts the forms handed out, unexpected ones included; failure keeps only the
            // first exception thrown by an answer.
            int next = 0;
            Exception failure = null;
            // A Windows Forms Timer ticks through the message queue, so Tick runs only while a
            // message loop pumps, which here is the loop of the modal dialog or message box that
            // the action is blocked in.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // Scanning from the end finds the newest form first; only visible forms count, so
                // a dialog still being built is picked up on a later tick.
                for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                {
                    Form form = Application.OpenForms[i];
                    if (!seen.Contains(form) && form.Visible)
                    {
                        seen.Add(form);
                        // Once the scripted answers run out, any further form gets an answer that
                        // fails the test, naming its type and its message text.
                        Action<Form> answer = next < answers.Length ? answers[next] : delegate { Assert.Fail("unexpected " + form.GetType().Name + " " + Message(form)); };
                        next++;
                        // A failed answer closes its form, so that the test fails instead of waiting on it.
                        form.BeginInvoke((MethodInvoker) delegate
                        {
                            // BeginInvoke runs the answer after this Tick has returned, so an
                            // answer can open a nested dialog of its own, whose modal loop keeps
                            // the timer ticking for the answers after it.
                            try { answer(form); }
                            catch (Exception e) { failure = failure ?? e; form.Close(); }
                        });
                        // One form per tick: after handing a form out the scan stops, and the next
                        // new form is found on a tick 50 ms later.
                        return;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Disposing the timer stops it, so one Answer call's timer cannot hand forms to
                // the answers of the next.
                timer.Dispose();
            }
            if (failure != null)
            {
                // The failure is rethrown only after the action has returned; closing the failed
                // form is what let the modal call return.
                throw failure;
            }
            // Every answer must have been used: a Tap scripted for a question that never appears
            // leaves next short and fails here. Answer with no answers, as at the forced account
            // delete, asserts that no form comes up at all.
            Assert.Equal(answers.Length, next);
        }

        private static string Message(Form messageBox)
        {
            // A message box keeps its text in the private msgbox_text field; a form without that
            // field gives an empty string, so checking a message against a form that is not a
            // message box fails on the text instead of throwing.
            FieldInfo text = messageBox.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return text == null ? "" : (string) text.GetValue(messageBox);
        }

        // Taps the button of a message box, and checks its text when one is given.
        private static Action<Form> Tap(string button, string message = null)
        {
            return delegate(Form messageBox)
            {
                if (message != null)
                {
                    Assert.Equal(message, Message(messageBox));
                }
                // Every button whose text matches is clicked; if none matches, nothing is clicked
                // and the box stays open.
                foreach (Control control in messageBox.Controls)
                {
                    if (control is Button && control.Text == button)
                    {
                        ((Button) control).PerformClick();
                    }
                }
            };
        }

        /// <summary>
        /// Fills the currency dialog's code, name and rate and closes it; the rates asserted in the
        /// database afterwards show that closing keeps what was entered.
        /// </summary>
        private static Action<Form> Currency(string code, string name, double rate)
        {
            return delegate(Form form)
            {
                Get<TextBox>(form, "textBoxCode").Text = code;
                Get<TextBox>(form, "textBoxName").Text = name;
                Get<NumericTextBox>(form, "numericTextBoxRate").DoubleValue = rate;
                form.Close();
            };
        }

        // What Money's Main does once the database is open: the MONEY parameters, the splash and the main window.
        private static MoneyForm Start(params Action<Form>[] answers)
        {
            new ParamListSingleton(ParameterMapper.LoadList("MONEY"));
            MoneySplashForm splash = new MoneySplashForm();
            FormManager.FitToScreen(splash);
            splash.Show();
            MoneyForm money = null;
            // Constructing MoneyForm is wrapped in Answer because it can ask questions, such as
            // the local-currency prompt on an empty database; Start with no answers therefore also
            // asserts that the constructor asks nothing.
            Answer(delegate { money = new MoneyForm(splash); }, answers);
            // The main window is shown only after its constructor has returned, and the splash is
            // removed after it.
            FormManager.FitToScreen(money);
            money.Show();
            splash.Dispose();
            splash.Close();
            return money;
        }

        private static void Quit(MoneyForm money)
        {
            Click(money, "menuItemQuitMoney");
            money.Dispose();
        }

        /// <summary>
        /// Fills the name of a profile or category dialog and closes it; the names read back
        /// afterwards show they are kept.
        /// </summary>
        private static Action<Form> Named(string name)
        {
            return delegate(Form form)
            {
                Get<TextBox>(form, "textBoxName").Text = name;
                form.Close();
            };
        }

        /// <summary>
        /// Fills the account dialog; currencyIndex is a position in the currency combo, not an id:
        /// in the accounts test, row 1 is stored as CurrencyId 2, the dollar.
        /// </summary>
        private static Action<Form> Account(string name, int currencyIndex, double openingBalance, string contact)
        {
            return delegate(Form form)
            {
                Get<TextBox>(form, "textBoxName").Text = name;
                Get<ComboBox>(form, "comboBoxCurrency").SelectedIndex = currencyIndex;
                Get<NumericTextBox>(form, "numericTextBoxOpeningBalance").DoubleValue = openingBalance;
                Get<TextBox>(form, "textBoxContactFirstName").Text = contact;
                form.Close();
            };
        }

        /// <summary>
        /// Fills the transaction dialog. The action combo is expected to hold the actions in enum
        /// order starting at row 0, hence (int) action - 1. Categories are matched by their shown
        /// text, such as "(E) Food"; text not in the list gives IndexOf -1, which clears the
        /// selection.
        /// </summary>
        private static Action<Form> Transaction(string description, Action action, string category, double amount)
        {
            return delegate(Form form)
            {
                Get<TextBox>(form, "textBoxDescription").Text = description;
                Get<ComboBox>(form, "comboBoxAction").SelectedIndex = (int) action - 1;
                ComboBox categories = Get<ComboBox>(form, "comboBoxCategory");
                categories.SelectedIndex = categories.Items.IndexOf(category);
                Get<NumericTextBox>(form, "numericTextBoxAmount").DoubleValue = amount;
                form.Close();
            };
        }

        // An account as AccountForm saves it.
        private static Account Account(int profileId, string name, int currencyId, double openingBalance)
        {
            Account account = new Account { ProfileId = profileId, Name = name, IconId = 1, CurrencyId = currencyId, OpeningBalance = openingBalance, NameOfDebit = "", NameOfCredit = "", AccountNumber = "" };
            // Inserts through AccountMapper with no dialog, so no demo limit or question is
            // involved; IconId 1 and empty strings fill the fields the dialog would.
            AccountMapper.Insert(account);
            return account;
        }

        // A local currency (EUR), a second one (USD, 1.25 to the euro), a profile and a euro account of 100.
        private static Account Fill()
        {
            // The euro goes in first and the dollar second; the tests rely on their ids being 1
            // and 2. A rate of 1.25 means 100 USD is worth 100 / 1.25 = 80 EUR.
            CurrencyMapper.Insert(new Currency { Code = "EUR", Name = "Euro", IsLocal = true });
            CurrencyMapper.Insert(new Currency { Code = "USD", Name = "US Dollar", Rate = 1.25 });
            Profile profile = new Profile { Name = "Home" };
            ProfileMapper.Insert(profile);
            // Insert fills profile.Id, read here as Bank's ProfileId; Bank is a euro account
            // opening at 100.
            Account account = Account(profile.Id, "Bank", 1, 100);
            // ParentId -1 makes both root categories; they are the "(E) Food" and "(I) Salary"
            // entries picked in transaction dialogs, and the split and demo tests expect their ids
            // to be 2 and 3.
            CategoryMapper.Insert(new Category { ParentId = -1, Name = "Food", Path = "Food", Type = CategoryType.Expense });
            CategoryMapper.Insert(new Category { ParentId = -1, Name = "Salary", Path = "Salary", Type = CategoryType.Income });
            return account;
        }

        // Taps an item of a list: it becomes the only one selected.
        private static void Select(ListView list, int index)
        {
            // Setting Selected on every item, not only on the chosen one, leaves exactly one row
            // selected.
            foreach (ListViewItem item in list.Items)
            {
                item.Selected = item.Index == index;
            }
        }

        /// <summary>
        /// Flattens a list view for comparison: each subitem text followed by a space, and "| "
        /// after each row, so two accounts read "Bank 100 EUR | Travel 200 USD | " with amounts as
        /// Formator formats them.
        /// </summary>
        private static string Texts(ListView list)
        {
            string texts = "";
            foreach (ListViewItem item in list.Items)
            {
                foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                {
                    texts += subItem.Text + " ";
                }
                texts += "| ";
            }
            return texts;
        }

        [Fact]
        public void FirstStartOffersTheLocalCurrencyThenShowsTheAccountsTransactionsAndScheduledTabs()
        {
            using (new TestDatabase())
            {
                // The empty database has no local currency, so the main window asks for one; Yes
                // opens the currency dialog, filled with EUR and a rate of 0, which is then read
                // back as the local currency.
                MoneyForm money = Start(Tap("Yes", "The local currency has not been defined yet. Would you like to define it now?"), Currency("EUR", "Euro", 0));
                try
                {
                    Currency local = CurrencyMapper.LoadLocalCurrency();
                    Assert.Equal("EUR Euro", local.Code + " " + local.Name);
                    TabControl tabs = Get<TabControl>(money, "tabControlMoney");
                    Assert.Equal("Accounts Transactions Scheduled", tabs.TabPages[0].Text + " " + tabs.TabPages[1].Text + " " + tabs.TabPages[2].Text);
                    // On first start accounts are shown as a list, not as icons.
                    Assert.Equal("false", ParameterManager.GetParamList().Find("MONEY_SHOW_ACCOUNTS_AS_ICONS").Value);
                    // With only a currency defined, Add is expected to be disabled.
                    Assert.False(Get<MenuItem>(money, "menuItemMainAdd").Enabled);
                    // DoEvents handles pending messages before the bounds are measured.
                    Application.DoEvents();
                    Control show = Get<Control>(money, "dropDownMenuShow"), page = tabs.TabPages[0];
                    // The Show switch's bounds go to screen coordinates and back into the first
                    // tab page's client coordinates, so the check holds whatever control sits
                    // between them: the switch must be wider than 1 pixel and end inside the page.
                    Rectangle onPage = page.RectangleToClient(show.RectangleToScreen(show.ClientRectangle));
                    Assert.True(onPage.Width > 1 && onPage.Right <= page.ClientSize.Width, "Show switch at " + onPage + " in " + page.ClientSize);
                }
                finally
                {
                    Quit(money);
                }
            }
        }

        [Fact]
        public void ProfilesAreAddedRenamedShownAndDeleted()
        {
            using (new TestDatabase())
            {
                // Fill gives the profile Home, with the account Bank.
                Fill();
                MoneyForm money = Start();
                try
                {
                    // In the profiles dialog, Add opens a name dialog answered with Work, then row
                    // 1, the new profile, is modified and answered with Office, so the list reads
                    // Home then Office.
                    Answer(delegate { Click(money, "menuItemProfiles"); },
                        delegate(Form profiles)
                        {
                            Click(profiles, "menuItemMainAddProfile");
                            Select(Get<ListView>(profiles, "listViewProfile"), 1);
                            Click(profiles, "menuItemContextModifyProfile");
                            Assert.Equal("Home | Office | ", Texts(Get<ListView>(profiles, "listViewProfile")));
                            profiles.Close();
                        },
                        Named("Work"), Named("Office"));
                    DropDownMenu profile = Get<DropDownMenu>(money, "dropDownMenuProfile");
                    ListView accounts = Get<ListView>(money, "listViewAccount");
                    Assert.Equal("Bank " + Formator.Format(100) + " EUR | ", Texts(accounts));
                    // Choosing Office, which owns no accounts, empties the account list.
                    profile.SelectedIndex = 1;
                    Assert.Equal("Office", profile.Text);
                    Assert.Empty(accounts.Items);

                    // Deleting Home after the confirmation also removes its account Bank, leaving
                    // Office and no accounts at all.
                    Answer(delegate { Click(money, "menuItemProfiles"); },
                        delegate(Form profiles)
                        {
                            Select(Get<ListView>(profiles, "listViewProfile"), 0);
                            Click(profiles, "menuItemContextDeleteProfile");
                            profiles.Close();
                        },
                        Tap("Yes", "Are you sure to want to delete this profile?"));
                    Assert.Equal("Office", ProfileMapper.LoadViewList().Tables[0].Rows[0]["Name"]);
                    Assert.Equal(0, AccountMapper.Count());
                }
                finally
                {
                    Quit(money);
                }
            }
        }

        [Fact]
        public void CurrenciesAreAddedEditedAndDeletedAndTheLocalOneKeepsARateOfOne()
        {
            using (new TestDatabase())
            {
                // The currencies dialog is opened on a throwaway owner form, without the main
                // window.
                CurrenciesForm currencies = new CurrenciesForm(new Form());
                currencies.Show();
                ListView list = Get<ListView>(currencies, "listViewCurrency");
                // Three currencies are added, then rows are picked by position: the list is
                // expected in name order (Euro, Pound, US Dollar), so row 2 is the dollar, set to
                // 1.25, row 0 the euro, and row 1 the pound, which is deleted.
                Answer(delegate
                    {
                        Click(currencies, "menuItemMainAddCurrency");
                        Click(currencies, "menuItemMainAddCurrency");
                        Click(currencies, "menuItemMainAddCurrency");
                        Select(list, 2);
                        Click(currencies, "menuItemContextModifyCurrency");
                        Select(list, 0);
                        Click(currencies, "menuItemContextModifyCurrency");
                        Select(list, 1);
                        Click(currencies, "menuItemContextDeleteCurrency");
                    },
                    Currency("EUR", "Euro", 0), Currency("USD", "US Dollar", 1.1), Currency("GBP", "Pound", 0.9),
                    Currency("USD", "US Dollar", 1.25),
                    delegate(Form euro)
                    {
                        // The first currency added, the euro, became local: its rate box is
                        // disabled, and the 3 typed into it is not stored, the rate staying 1.
                        Assert.False(Get<NumericTextBox>(euro, "numericTextBoxRate").Enabled);
                        Currency("EUR", "Euro", 3).Invoke(euro);
                    },
                    Tap("Yes", "Are you sure to want to delete this currency?"));
                Assert.Equal("Euro Local | US Dollar 1.25 | ", Texts(list));
                Assert.Equal(1, CurrencyMapper.Load(1).Rate);
                // Converting 100 from currency 2, the dollar at 1.25, to currency 1, the euro,
                // gives 100 / 1.25 = 80.
                Assert.Equal(80, CurrencyMapper.Convert(2, 1, 100));
                currencies.Close();

                // Money started without a local currency runs on when another currency is edited.
                CurrencyMapper.Delete(1);
                // With the local currency deleted, the start question comes back, and No leaves
                // Money running without one.
                MoneyForm money = Start(Tap("No"));
                try
                {
                    // The dollar is the only currency left, so it is row 0.
                    Answer(delegate { Click(money, "menuItemCurrencies"); },
                        delegate(Form form)
                        {
                            Select(Get<ListView>(form, "listViewCurrency"), 0);
                            Click(form, "menuItemContextModifyCurrency");
                            form.Close();
                        },
                        Currency("USD", "US Dollar", 1.5));
                    Assert.Equal(1.5, CurrencyMapper.Load(2).Rate);
                }
                finally
                {
                    Quit(money);
                }
            }
        }

        [Fact]
        public void CategoriesAndSubCategoriesAreAddedEditedAndDeleted()
        {
            using (new TestDatabase())
            {
                CategoriesForm categories = new CategoriesForm(new Form());
                categories.Show();
                // Nodes[0] is the "All categories" root, as the FullPath checked below shows.
                TreeView tree = Get<TreeView>(categories, "treeViewCategory");
                // With nothing selected, the first add makes Food; with the root selected, the
                // second makes a root category whose type can be chosen; with Food selected, the
                // third makes a sub-category. That sub-category is then renamed, and the root's
                // second child, Salary, is deleted.
                Answer(delegate
                    {
                        Click(categories, "menuItemMainAddCategory");
                        tree.SelectedNode = tree.Nodes[0];
                        Click(categories, "menuItemMainAddCategory");
                        tree.SelectedNode = tree.Nodes[0].Nodes[0];
                        Click(categories, "menuItemMainAddCategory");
                        tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
                        Click(categories, "menuItemContextModifyCategory");
                        tree.SelectedNode = tree.Nodes[0].Nodes[1];
                        Click(categories, "menuItemContextDeleteCategory");
                    },
                    Named("Food"),
                    delegate(Form category)
                    {
                        Get<ComboBox>(category, "comboBoxType").SelectedIndex = 0;
                        Named("Salary").Invoke(category);
                    },
                    delegate(Form subCategory)
                    {
                        // A sub-category's type box is disabled; Groceries is stored with Expense,
                        // the type of its parent Food.
                        Assert.False(Get<ComboBox>(subCategory, "comboBoxType").Enabled);
                        Named("Market").Invoke(subCategory);
                    },
                    Named("Groceries"),
                    Tap("Yes", "Are you sure to want to delete this category and its sub-categories?"));
                TreeNode groceries = tree.Nodes[0].Nodes[0].Nodes[0];
                Assert.Equal("All categories:Food:Groceries", groceries.FullPath);
                // Only Food remains under the root once Salary is deleted.
                Assert.Single(tree.Nodes[0].Nodes);
                Category saved = CategoryMapper.Load((int) groceries.Tag);
                Assert.Equal("Food:Groceries " + CategoryType.Expense, saved.Path + " " + saved.Type);

                // A category with a used sub-category is kept whole, its other sub-categories too.
                Category restaurant = new Category { ParentId = saved.ParentId, Name = "Restaurant", Path = "Food:Restaurant", Type = CategoryType.Expense };
                CategoryMapper.Insert(restaurant);
                // Restaurant sits beside Groceries under Food and a scheduled transaction uses it,
                // so deleting Food must be refused whole.
                TransactionMapper.Insert(new Transaction { AccountId = 1, Date = DateTime.Today, Description = "Lunch", Reference = "", Action = Action.Debit, CategoryId = restaurant.Id, Amount = 12, Scheduled = true },
                    CategoryType.Expense, -1, -1, null, 1);
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                // Two boxes come up in turn: the confirmation, answered Yes, then the in-use
                // message, after which Groceries is still stored.
                Answer(delegate { Click(categories, "menuItemContextDeleteCategory"); },
                    Tap("Yes"), Tap("OK", new CategoryInUseException().Message));
                Assert.Equal("Food:Groceries", CategoryMapper.Load(saved.Id).Path);
                categories.Close();
            }
        }

        [Fact]
        public void AccountsAreAddedWithCurrencyIconOpeningBalanceAndContactEditedAndDeleted()
        {
            using (new TestDatabase())
            {
                Fill();
                MoneyForm money = Start();
                try
                {
                    // Inside the new-account dialog, SetIcon opens the icons dialog; its answer
                    // only selects row 6, so a selection alone is expected to end that dialog
                    // before the account fields are filled.
                    Answer(delegate { Click(money, "menuItemMainAdd"); },
                        delegate(Form form)
                        {
                            Get<AccountMediator>(form, "mediator").SetIcon();
                            Account("Travel", 1, 200, "Ann").Invoke(form);
                        },
                        delegate(Form icons)
                        {
                            Select(Get<ListView>(icons, "listViewIcons"), 6);
                        });
                    // A currency added and deleted from the account's dialog leaves the code of the chosen one.
                    Select(Get<ListView>(money, "listViewAccount"), 0);
                    // ShowCurrencies opens the currencies dialog from the account dialog; AUD is
                    // added and, as row 0 by name, deleted again, and the account still shows Euro
                    // with the code EUR afterwards.
                    Answer(delegate { Click(money, "menuItemContextModify"); },
                        delegate(Form form)
                        {
                            Get<AccountMediator>(form, "mediator").ShowCurrencies();
                            Assert.Equal("Euro EUR", Get<ComboBox>(form, "comboBoxCurrency").Text + " " + Get<Label>(form, "labelCurrencyCode").Text);
                            form.Close();
                        },
                        delegate(Form currencies)
                        {
                            Click(currencies, "menuItemMainAddCurrency");
                            Select(Get<ListView>(currencies, "listViewCurrency"), 0);
                            Click(currencies, "menuItemContextDeleteCurrency");
                            currencies.Close();
                        },
                        Currency("AUD", "Australian Dollar", 0.6), Tap("Yes"));
                    Account travel = AccountMapper.Load(2);
                    // Icon row 6 is stored as IconId 7, as icon ids start at 1; currency row 1 is
                    // stored as CurrencyId 2, the dollar.
                    Assert.Equal("7 2 200 Ann", travel.IconId + " " + travel.CurrencyId + " " + travel.WorthBalance + " " + travel.ContactPerson.FirstName);
                    ListView accounts = Get<ListView>(money, "listViewAccount");
                    Assert.Equal("Bank " + Formator.Format(100) + " EUR | Travel " + Formator.Format(200) + " USD | ", Texts(accounts));
                    // Profile worth is in the local currency: Bank's 100 EUR plus Travel's 200 USD
                    // / 1.25 = 160 EUR gives 260.
                    Assert.Equal(Formator.Format(260) + " EUR", Get<Label>(money, "labelProfileWorthContent").Text);

                    Select(accounts, 1);
                    Answer(delegate { Click(money, "menuItemContextModify"); }, Account("Travel", 1, 250, "Ann"));
                    // Travel has no transactions, so raising its opening balance from 200 to 250
                    // raises its worth balance to 250.
                    Assert.Equal(250, AccountMapper.Load(2).WorthBalance);
                    Answer(delegate { Click(money, "menuItemContextDelete"); },
                        Tap("Yes", "Are you sure to want to delete this account? All its transactions will be deleted."));
                    Assert.Equal("Bank " + Formator.Format(100) + " EUR | ", Texts(accounts));

                    // Show row 0 switches the account list to large icons.
                    Get<DropDownMenu>(money, "dropDownMenuShow").SelectedIndex = 0;
                    Assert.Equal(View.LargeIcon, accounts.View);
                }
                finally
                {
                    Quit(money);
                }
            }
        }

        [Fact]
        public void IconsFormGivesTheChosenIconOrNoneWhenCancelled()
        {
            IconsForm icons = new IconsForm(new Form());
            icons.Show();
            // The icons dialog lists 100 icons; row 99 gives IconId 100.
            Assert.Equal(100, Get<ListView>(icons, "listViewIcons").Items.Count);
            Select(Get<ListView>(icons, "listViewIcons"), 99);
            Assert.Equal(100, icons.IconId);
            icons = new IconsForm(new Form());
            icons.Show();
            // Closing with no icon selected leaves IconId at -1.
            icons.Close();
            Assert.Equal(-1, icons.IconId);
        }

        // Money with a euro account Bank (100) and a dollar account Travel (0), on the Transactions tab of Bank.
        private static MoneyForm StartOnTransactions()
        {
            // Travel is a dollar account opening at 0; tab 1 is Transactions, and row 0 of the
            // account selector is Bank.
            Account bank = Fill();
            Account(bank.ProfileId, "Travel", 2, 0);
            MoneyForm money = Start();
            Get<TabControl>(money, "tabControlMoney").SelectedIndex = 1;
            Get<DropDownMenu>(money, "dropDownMenuTAccount").SelectedIndex = 0;
            return money;
        }

        [Fact]
        public void DebitsCreditsAndTransfersBetweenCurrenciesGiveTheBalancesOfBothAccounts()
        {
            using (new TestDatabase())
            {
                MoneyForm money = StartOnTransactions();
                try
                {
                    Answer(delegate
                        {
                            Click(money, "menuItemMainAdd");
                            Click(money, "menuItemMainAdd");
                            Click(money, "menuItemMainAdd");
                        },
                        Transaction("Pay", Action.Credit, "(I) Salary", 2000),
                        Transaction("Market", Action.Debit, "(E) Food", 50),
                        delegate(Form form)
                        {
                            // The third transaction's currency is set to row 1, the dollar, and
                            // its 125 USD goes to the transfer category "(T) Travel": Bank shows
                            // 125 / 1.25 = 100 EUR debited, while Travel receives 125 USD.
                            Get<ComboBox>(form, "comboBoxCurrency").SelectedIndex = 1;
                            Transaction("To travel", Action.Debit, "(T) Travel", 125).Invoke(form);
                        });
                    Assert.Equal("Salary Pay * " + Formator.Format(2000) + " | Food Market * -" + Formator.Format(50) + " | Travel To travel * -" + Formator.Format(100) + " | ",
                        Texts(Get<ListView>(money, "listViewTransaction")));
                    // Bank: 100 + 2000 - 50 - 100 = 1950.
                    Assert.Equal(Formator.Format(1950), Get<Label>(money, "labelWorthContent").Text);
                    Assert.Equal(125, AccountMapper.Load(2).WorthBalance);
                    // Profile worth: Bank's 1950 EUR plus Travel's 125 USD / 1.25 = 100 EUR.
                    Assert.Equal(Formator.Format(1950 + 100) + " EUR", Get<Label>(money, "labelProfileWorthContent").Text);

                    // Forced, as after a failed import, an account with transfers is deleted without a question.
                    Answer(delegate { Assert.True(AccountMapper.Delete(2, true)); });
                    // Only Bank remains after the forced delete.
                    Assert.Equal(1, AccountMapper.Count());
                }
                finally
                {
                    Quit(money);
                }
            }
        }

        [Fact]
        public void SplitTransactionIsSavedAsItsPartsAndEditedBack()
        {
            using (new TestDatabase())
            {
                MoneyForm money = StartOnTransactions();
                try
                {
                    // Shared answer for a split-part dialog: the category name comes in through
                    // the form's Tag, set by the answer that calls it, and every part is 30.
                    Action<Form> split = delegate(Form form)
                    {
                        ComboBox categories = Get<ComboBox>(form, "comboBoxCategory");
                        categories.SelectedIndex = categories.Items.IndexOf(form.Tag);
                        Get<NumericTextBox>(form, "numericTextBoxAmount").DoubleValue = 30;
                        form.Close();
                    };
                    // A new transaction of the given description, split in two on its Split tab.
                    Action<Form, string> splitInTwo = delegate(Form form, string description)
                    {
                        // On the split tab each Add opens a split-part dialog, answered by the
                        // answers after the transaction's own, in order.
                        Get<TextBox>(form, "textBoxDescription").Text = description;
                        Get<TabControl>(form, "tabControlTransaction").SelectedIndex = 1;
                        Get<CheckBox>(form, "checkBoxSplit").Checked = true;
                        Click(form, "menuItemAdd");
                        Click(form, "menuItemAdd");
                    };
                    // Two parts, Food 30 and Salary 30, make 60; the transaction is listed as
                    // "Splitted", debited from Bank, which drops to 100 - 60 = 40.
                    Answer(delegate { Click(money, "menuItemMainAdd"); },
                        delegate(Form form)
                        {
                            splitInTwo(form, "Shopping");
                            Assert.Equal(Formator.Format(60), Get<Label>(form, "labelSplitTotalContent").Text);
                            form.Close();
                        },
                        delegate(Form form) { form.Tag = "(E) Food"; split(form); },
                        delegate(Form form) { form.Tag = "(I) Salary"; split(form); });
                    TransactionList parts = TransactionMapper.LoadSplit(1);
                    // The parts keep their own categories, Food (2) and Salary (3), at 30 each.
                    Assert.Equal("2 30 3 30", parts[0].CategoryId + " " + parts[0].Amount + " " + parts[1].CategoryId + " " + parts[1].Amount);
                    Assert.Equal("Splitted Shopping * -" + Formator.Format(60) + " | ", Texts(Get<ListView>(money, "listViewTransaction")));
                    Assert.Equal(40, AccountMapper.Load(1).WorthBalance);

                    Select(Get<ListView>(money, "listViewTransaction"), 0);
                    Answer(delegate { Click(money, "menuItemContextModify"); },
                        delegate(Form form)
                        {
                            ListView splits = Get<ListView>(form, "listViewSplit");
                            // Reopened, the category box reads Splitted and is locked, while the
                            // list of two parts stays enabled.
                            Assert.Equal("Splitted False 2 True", Get<ComboBox>(form, "comboBoxCategory").Text + " " + Get<ComboBox>(form, "comboBoxCategory").Enabled + " " + splits.Items.Count + " " + splits.Enabled);
                            Get<TabControl>(form, "tabControlTransaction").SelectedIndex = 1;
                            Select(splits, 1);
                            Assert.True(Get<MenuItem>(form, "menuItemModifySplit").Enabled && Get<MenuItem>(form, "menuItemDeleteSplit").Enabled);
                            // The second part goes from 30 to 40, so the transaction becomes 30 +
                            // 40 = 70 and Bank 100 - 70 = 30.
                            Click(form, "menuItemModifySplit");
                            form.Close();
                        },
                        delegate(Form form) { Get<NumericTextBox>(form, "numericTextBoxAmount").DoubleValue = 40; form.Close(); });
                    Assert.Equal(70, TransactionMapper.Load(1).Amount);
                    Assert.Equal(30, AccountMapper.Load(1).WorthBalance);

                    // A category deleted while a new split transaction is open takes its own split away, and only that one.
                    CategoryMapper.Insert(new Category { ParentId = -1, Name = "Gifts", Path = "Gifts", Type = CategoryType.Expense });
                    // Parts Gifts 30 and Food 30 are added, then the categories dialog opened from
                    // the transaction dialog deletes Gifts after Yes; the open dialog keeps only
                    // the Food part, with a total of 30.
                    Answer(delegate { Click(money, "menuItemMainAdd"); },
                        delegate(Form form)
                        {
                            splitInTwo(form, "Presents");
                            Click(form, "menuItemCategories");
                            ListView splits = Get<ListView>(form, "listViewSplit");
                            Assert.Equal("1 (E) Food " + Formator.Format(30), splits.Items.Count + " " + splits.Items[0].Text + " " + Get<Label>(form, "labelSplitTotalContent").Text);
                            form.Close();
                        },
                        delegate(Form form) { form.Tag = "(E) Gifts"; split(form); },
                        delegate(Form form) { form.Tag = "(E) Food"; split(form); },
                        delegate(Form categories)
                        {
                            TreeView tree = Get<TreeView>(categories, "treeViewCategory");
                            // Gifts is found by its text among the root's children.
                            foreach (TreeNode node in tree.Nodes[0].Nodes)
                            {
                                if (node.Text == "Gifts") tree.SelectedNode = node;
                            }
                            Click(categories, "menuItemContextDeleteCategory");
                            categories.Close();
                        },
                        Tap("Yes"));
                }
                finally
                {
                    Quit(money);
                }
            }
        }

        [Fact]
        public void TransactionsAreReconciledEditedFoundByDescriptionOrAmountNavigatedByDateAndDeleted()
        {
            using (new TestDatabase())
            {
                MoneyForm money = StartOnTransactions();
                try
                {
                    // Find and date navigation are driven through the mediator directly, with no
                    // toolbar clicks.
                    MoneyMediator mediator = Get<MoneyMediator>(money, "mediator");
                    DateTimePicker date = Get<DateTimePicker>(money, "dateTimePickerTDate");
                    ListView transactions = Get<ListView>(money, "listViewTransaction");
                    // Pay is dated three days ago and Market today; the list shows the chosen
                    // date's transactions, so today Market alone is row 0.
                    date.Value = DateTime.Today.AddDays(-3);
                    Answer(delegate { Click(money, "menuItemMainAdd"); }, Transaction("Pay", Action.Credit, "(I) Salary", 2000));
                    date.Value = DateTime.Today;
                    Answer(delegate { Click(money, "menuItemMainAdd"); }, Transaction("Market", Action.Debit, "(E) Food", 50));

                    Select(transactions, 0);
                    // Reconciling empties the row's asterisk column and counts Market in the
                    // reconciled total: 100 - 50 = 50.
                    Click(money, "menuItemContextReconciled");
                    Assert.Equal("Food Market  -" + Formator.Format(50) + " | ", Texts(transactions));
                    Assert.Equal(Formator.Format(50), Get<Label>(money, "labelReconciledContent").Text);
                    Answer(delegate { Click(money, "menuItemContextModify"); }, Transaction("Market", Action.Debit, "(E) Food", 80));
                    // Raising Market to 80 moves the reconciled balance too, to 100 - 80 = 20; Pay
                    // is not reconciled, so it is left out.
                    Assert.Equal(20, AccountMapper.Load(1).ReconciledBalance);

                    Get<TextBox>(money, "textBoxFind").Text = "Pay";
                    // Searching backward for the text Pay moves the date to its day; searching
                    // forward for the amount 80 returns to today, and a further forward search
                    // finds nothing and says so.
                    mediator.FindPrevious();
                    Assert.Equal(DateTime.Today.AddDays(-3), date.Value);
                    Get<TextBox>(money, "textBoxFind").Text = "80";
                    Get<FindToolBox>(money, "findToolBox").Type = FindType.Amount;
                    mediator.FindNext();
                    Assert.Equal(DateTime.Today, date.Value);
                    Answer(delegate { mediator.FindNext(); }, Tap("OK", "No transaction has been found."));
                    // Going back to the previous date with transactions lands on Pay's day; from
                    // there nothing earlier is found.
                    mediator.PreviousDateWithTransactions();
                    Assert.Equal(DateTime.Today.AddDays(-3), date.Value);
                    Answer(delegate { mediator.PreviousDateWithTransactions(); }, Tap("OK", "There is no transaction before this date."));
                    // Today brings the date back after NextDay has moved it.
                    mediator.NextDay();
                    mediator.Today();
                    Assert.Equal(DateTime.Today, date.Value);

                    Select(transactions, 0);
                    Answer(delegate { Click(money, "menuItemContextDelete"); }, Tap("Yes", "Are you sure to want to delete this transaction?"));
                    Assert.Empty(transactions.Items);
                    // Deleting Market leaves Bank at 100 + 2000 = 2100.
                    Assert.Equal(2100, AccountMapper.Load(1).WorthBalance);
                }
                finally
                {
                    Quit(money);
                }
            }
        }

        [Fact]
        public void MonthlyTransactionOfTheScheduledTabIsAppliedTodayAndScheduledNextMonth()
        {
            using (new TestDatabase())
            {
                MoneyForm money = StartOnTransactions();
                try
                {
                    // Tab 2 is Scheduled.
                    Get<TabControl>(money, "tabControlMoney").SelectedIndex = 2;
                    Answer(delegate { Click(money, "menuItemMainAdd"); },
                        delegate(Form form)
                        {
                            Get<CheckBox>(form, "checkBoxRepeat").Checked = true;
                            Get<NumericUpDown>(form, "numericUpDownEvery").Value = 1;
                            // Every 1, repeat type row 2, stopping two months ahead; the next date
                            // asserted below is one month on.
                            Get<ComboBox>(form, "comboBoxRepeatType").SelectedIndex = 2;
                            Get<DateTimePicker>(form, "dateTimePickerStopAfter").Value = DateTime.Today.AddMonths(2);
                            Transaction("Rent", Action.Debit, "(E) Food", 80).Invoke(form);
                        });
                    // The transaction is applied today, leaving Bank at 100 - 80 = 20, and its
                    // scheduled copy is listed a month ahead, in the current culture's short date
                    // form.
                    Assert.Equal(DateTime.Today.AddMonths(1).ToString("d", CultureInfoSingleton.Current) + " Rent -" + Formator.Format(80) + " | ",
                        Texts(Get<ListView>(money, "listViewScheduled")));
                    Assert.Equal(20, AccountMapper.Load(1).WorthBalance);

                    Select(Get<ListView>(money, "listViewScheduled"), 0);
                    Answer(delegate { Click(money, "menuItemContextModify"); },
                        delegate(Form form)
                        {
                            NumericUpDown every = Get<NumericUpDown>(form, "numericUpDownEvery");
                            // The repeat fields stay editable on a scheduled transaction, and the
                            // new interval 2 is stored on transaction 1.
                            Assert.True(every.Enabled && Get<ComboBox>(form, "comboBoxRepeatType").Enabled);
                            every.Value = 2;
                            form.Close();
                        });
                    Assert.Equal(2, TransactionMapper.Load(1).Every);
                }
                finally
                {
                    Quit(money);
                }
            }
        }

        [Fact]
        public void ProcessScheduledRepeatsATransferBetweenCurrenciesOnBothAccountsUntilItsEndDate()
        {
            using (new TestDatabase())
            {
                MoneyForm money = StartOnTransactions();
                try
                {
                    // A transfer of 100 EUR from Bank to Travel, first due 35 days ago, every 2
                    // weeks, ending 7 days ago.
                    Transaction transfer = new Transaction { AccountId = 1, Date = DateTime.Today.AddDays(-35), Description = "To travel", Action = Action.Debit, Reference = "",
                        CategoryId = CategoryMapper.LoadTransferCategory(2).Id, Amount = 100, Scheduled = true, Repeat = true, Every = 2, RepeatType = RepeatType.Weeks, StopAfter = DateTime.Today.AddDays(-7) };
                    // Inserted as a transfer at 1.25, it leaves one scheduled row on each account,
                    // hence 2.
                    TransactionMapper.Insert(transfer, CategoryType.Transfer, 2, CategoryMapper.LoadTransferCategory(1).Id, null, 1.25);
                    Assert.Equal(2, TransactionMapper.LoadScheduledViewList(1).Tables[0].Rows.Count + TransactionMapper.LoadScheduledViewList(2).Tables[0].Rows.Count);

                    // Processing applies each due date: days -35, -21 and -7; the next, day +7, is
                    // past the end, so both scheduled rows go. Bank 100 - 3 × 100 = -200; Travel 0
                    // + 3 × 125 = 375.
                    Click(money, "menuItemProcessScheduled");
                    Assert.Equal(100 - 3 * 100, AccountMapper.Load(1).WorthBalance);
                    Assert.Equal(3 * 125, AccountMapper.Load(2).WorthBalance);
                    Assert.Equal(0, TransactionMapper.LoadScheduledViewList(1).Tables[0].Rows.Count + TransactionMapper.LoadScheduledViewList(2).Tables[0].Rows.Count);
                    // Day -21 holds one applied transfer on Travel.
                    Assert.Equal(1, TransactionMapper.LoadTransactionViewList(2, DateTime.Today.AddDays(-21)).Tables[0].Rows.Count);
                    Assert.Equal(Formator.Format(-200), Get<Label>(money, "labelWorthContent").Text);

                    // Weekly split transactions: each occurrence keeps its parts at its own date; the scheduled one takes
                    // its parts to its next date, or away with it at its end.
                    Transaction ending = new Transaction { AccountId = 2, Date = DateTime.Today.AddDays(-7), Description = "Lunch", Action = Action.Debit, Reference = "",
                        CategoryId = 0, Amount = 15, Scheduled = true, Repeat = true, Every = 1, RepeatType = RepeatType.Weeks, StopAfter = DateTime.Today.AddDays(3) };
                    // going is a copy of ending that starts today and ends in 30 days; both are
                    // Travel's.
                    Transaction going = ending.Clone();
                    going.Date = DateTime.Today;
                    going.StopAfter = DateTime.Today.AddDays(30);
                    // Each is saved as a split of two parts, 10 and 5, with CategoryId 0 on the
                    // parent.
                    foreach (Transaction scheduled in new[] { ending, going })
                    {
                        TransactionList parts = new TransactionList();
                        parts.Add(new Transaction { CategoryId = 2, Amount = 10 });
                        parts.Add(new Transaction { CategoryId = 3, Amount = 5 });
                        TransactionMapper.Insert(scheduled, CategoryType.Split, -1, -1, parts, 1);
                    }
                    // ending, from day -7 and stopping at +3, is applied at -7 and 0 and then has
                    // no date left before its end; going is applied at 0 and moves on to +7.
                    Click(money, "menuItemProcessScheduled");
                    string days = "";
                    foreach (DateTime day in new[] { DateTime.Today.AddDays(-7), DateTime.Today })
                    {
                        foreach (DataRow row in TransactionMapper.LoadTransactionViewList(2, day).Tables[0].Rows)
                        {
                            foreach (Transaction part in TransactionMapper.LoadSplit((int) row["Id"]))
                            {
                                days += (part.Date - DateTime.Today).Days + " ";
                            }
                        }
                    }
                    // Travel's rows at day -7 give ending's two parts; its rows at day 0 give two
                    // parts each from ending and going, each dated on its own day.
                    Assert.Equal("-7 -7 0 0 0 0 ", days);
                    // ending is gone with its parts, and going's parts now sit seven days ahead
                    // with it.
                    Assert.Empty(TransactionMapper.LoadSplit(ending.Id));
                    Assert.Equal(7, (TransactionMapper.LoadSplit(going.Id)[1].Date - DateTime.Today).Days);
                }
                finally
                {
                    Quit(money);
                }
            }
        }

        [Fact]
        public void DatabaseBalancesAreRecomputedThenCompactedThenReset()
        {
            using (new TestDatabase())
            {
                MoneyForm money = StartOnTransactions();
                try
                {
                    // Pay credits 2000 to Bank; AddToBalances then changes its stored balances
                    // with 7 and 7.
                    Answer(delegate { Click(money, "menuItemMainAdd"); }, Transaction("Pay", Action.Credit, "(I) Salary", 2000));
                    AccountMapper.AddToBalances(1, 7, 7);
                    // Recompute is expected to derive Bank's balances from its transactions
                    // whatever was added: reconciled stays the opening 100, as Pay is not
                    // reconciled, and worth is 100 + 2000 = 2100.
                    Click(money, "menuItemRecomputeBalances");
                    Assert.Equal("100 2100", AccountMapper.Load(1).ReconciledBalance + " " + AccountMapper.Load(1).WorthBalance);
                    Assert.Equal(Formator.Format(2100) + " EUR", Get<Label>(money, "labelProfileWorthContent").Text);
                    Click(money, "menuItemCompactDatabase");
                    // After compacting, the one transaction is still stored.
                    Assert.Equal(1, TransactionMapper.Count());
                    // Reset after the confirmation empties accounts, currencies and transactions,
                    // and the main window follows: no accounts listed and Add disabled, as at
                    // first start.
                    Answer(delegate { Click(money, "menuItemResetDatabase"); }, Tap("Yes", "Are you sure to want to reset the database? All your data will be deleted."));
                    Assert.Equal(0, AccountMapper.Count() + CurrencyMapper.Count() + TransactionMapper.Count());
                    Assert.Empty(Get<ListView>(money, "listViewAccount").Items);
                    Assert.False(Get<MenuItem>(money, "menuItemMainAdd").Enabled);
                }
                finally
                {
                    Quit(money);
                }
            }
        }

        [Fact]
        public void OptionsShowAmountsInLocalCurrencyAccountsAsIconsAndKeepTheQifCultures()
        {
            using (new TestDatabase())
            {
                Account bank = Fill();
                // Travel opens with 125 USD.
                Account(bank.ProfileId, "Travel", 2, 125);
                MoneyForm money = Start();
                try
                {
                    Answer(delegate { Click(money, "menuItemOptions"); },
                        delegate(Form options)
                        {
                            // Defaults: amounts in each account's currency, accounts as a list,
                            // cross-profile transfers allowed, exports in the local currency.
                            Assert.Equal("False False True True", Get<CheckBox>(options, "checkBoxShowAmountsInLocalCurrency").Checked + " " + Get<CheckBox>(options, "checkBoxShowAccountsAsIcons").Checked
                                + " " + Get<CheckBox>(options, "checkBoxAllowCrossProfileTransfers").Checked + " " + Get<CheckBox>(options, "checkBoxExportAmountsInLocalCurrency").Checked);
                            Get<CheckBox>(options, "checkBoxShowAmountsInLocalCurrency").Checked = true;
                            Get<CheckBox>(options, "checkBoxShowAccountsAsIcons").Checked = true;
                            Get<CheckBox>(options, "checkBoxAllowCrossProfileTransfers").Checked = false;
                            // The export culture is chosen by its display name and stored as its
                            // culture code, fr-FR.
                            Get<ComboBox>(options, "comboBoxExportCulture").SelectedIndex = Get<ComboBox>(options, "comboBoxExportCulture").Items.IndexOf("French (France)");
                            options.Close();
                        });
                    Assert.Equal("True True False fr-FR", ParameterMapper.Load("MONEY_SHOW_AMOUNTS_IN_LOCAL_CURRENCY").Value + " " + ParameterMapper.Load("MONEY_SHOW_ACCOUNTS_AS_ICONS").Value
                        + " " + ParameterMapper.Load("MONEY_ALLOW_CROSS_PROFILE_TRANSFERS").Value + " " + ParameterMapper.Load("MONEY_EXPORT_CULTURE_CODE").Value);
                    ListView accounts = Get<ListView>(money, "listViewAccount");
                    Assert.Equal(View.LargeIcon, accounts.View);
                    // With amounts in the local currency, Travel's 125 USD reads 125 / 1.25 = 100,
                    // and the profile worth is 100 + 100 = 200.
                    Assert.Equal(Formator.Format(100), accounts.Items[1].SubItems[1].Text);
                    Assert.Equal(Formator.Format(200), Get<Label>(money, "labelProfileWorthContent").Text);
                }
                finally
                {
                    Quit(money);
                }
            }
        }

        [Fact]
        public void AboutShowsTheDemoVersionAndRegistrationRefusesAKey()
        {
            using (new TestDatabase())
            {
                // The database is empty, so No answers the local-currency question.
                MoneyForm money = Start(Tap("No"));
                try
                {
                    Answer(delegate { Click(money, "menuItemAbout"); },
                        delegate(Form about)
                        {
                            Assert.Equal("Version 1.0.0 EN (demo)", Get<Label>(about, "labelVersion").Text);
                            about.Close();
                        });
                    Answer(delegate { Click(money, "menuItemRegistration"); },
                        delegate(Form registration)
                        {
                            Get<TextBox>(registration, "textBoxKey").Text = "1234-5678";
                            // The key is refused with a message; Cancel then closes the dialog,
                            // and Money stays in demo with Registration still offered.
                            Get<Button>(registration, "buttonSubmit").PerformClick();
                            Get<Button>(registration, "buttonCancel").PerformClick();
                        },
                        Tap("OK", "The registration key is invalid."));
                    Assert.True(VersionSingleton.DemoVersion && Get<MenuItem>(money, "menuItemRegistration").Enabled);
                }
                finally
                {
                    Quit(money);
                }
            }
        }

        [Fact]
        public void DemoRefusesTheSixthAccountAndTheFifty_FirstTransaction()
        {
            using (new TestDatabase())
            {
                // Bank and four more accounts make 5, and 50 debits of 1 to Food fill Bank.
                Account bank = Fill();
                for (int i = 2; i <= 5; i++)
                {
                    Account(bank.ProfileId, "Account " + i, 1, 0);
                }
                for (int i = 0; i < 50; i++)
                {
                    TransactionMapper.Insert(new Transaction { AccountId = 1, Date = DateTime.Today, Description = "Market", Action = Action.Debit, CategoryId = 2, Amount = 1, Reference = "" }, CategoryType.Expense, -1, -1, null, 1);
                }
                MoneyForm money = Start();
                try
                {
                    Answer(delegate { Click(money, "menuItemMainAdd"); },
                        delegate(Form form)
                        {
                            // Currency row 0; the mediator's Quit is called with the fields
                            // filled, the demo limit is reported with a message, and the counts
                            // afterwards show nothing was added.
                            Account("Sixth", 0, 0, "").Invoke(form);
                            Get<AccountMediator>(form, "mediator").Quit();
                        },
                        Tap("OK", "In the demo version, you cannot create more than 5 accounts."));
                    Get<TabControl>(money, "tabControlMoney").SelectedIndex = 1;
                    // The same holds for a 51st transaction on the Transactions tab.
                    Answer(delegate { Click(money, "menuItemMainAdd"); },
                        delegate(Form form)
                        {
                            Transaction("Market", Action.Debit, "(E) Food", 1).Invoke(form);
                            Get<TransactionMediator>(form, "mediator").Quit();
                        },
                        Tap("OK", "In the demo version, you cannot create more than 50 transactions."));
                    // Still 5 accounts and 50 transactions.
                    Assert.Equal(5 + 50, AccountMapper.Count() + TransactionMapper.Count());
                }
                finally
                {
                    Quit(money);
                }
            }
        }
    }
}
