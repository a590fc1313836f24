/*
 * Coordinates the money screen's accounts, transactions and scheduled-transactions tabs. The form
 * hands every control over through the Register methods. Init then loads the saved parameters, the
 * local currency, the profiles and the accounts, and subscribes the form to six notifiers. After
 * that, user actions and notifier callbacks arrive as calls to the public methods here, which call
 * the mappers and rebuild the affected lists. Shared state lives in the private MoneyContext:
 * profile and account id lists whose positions match the dropdown and list indexes, each tab's
 * account, currency and row data, and Dont flags that stop selection handlers from reloading while
 * the code itself changes a selection. All Register calls must come before Init, Init must run
 * before any other method because it creates the context, and Close or Quit ends the notifier
 * subscriptions.
 */
namespace LORVORIX.MPE.UI.Money
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Resources;
    using System.Reflection;
    using System.Collections;
    using System.Windows.Forms;
    using Screen = LORVORIX.MPE.UI.Screen;
    using DateTimePicker = LORVORIX.MPE.UI.DateTimePicker;

    using Microsoft.WindowsCE.Forms;

    using LORVORIX.MPE.Util;
    using LORVORIX.MPE.Domain;
    using LORVORIX.MPE.Database;
    using LORVORIX.MPE.DataMapper;
    using Action = LORVORIX.MPE.Domain.Action;

    /// <summary>
    /// Holds no controls of its own. Every control field stays null until its Register method has
    /// run, and most methods use several of them without null checks, so the form must register all
    /// of them before calling Init.
    /// </summary>
    public class MoneyMediator
    {
        /// <summary>
        /// Placeholder texts of the find box. FindPrevious, FindNext, FindGotFocus, FindLostFocus
        /// and SetFindType compare the box's text with these by value, so text equal to a
        /// placeholder is handled as no search at all. The two texts must stay different for
        /// SetFindType to swap them.
        /// </summary>
        private const string TEXT_FIND_DESCRIPTION = "Tap here your text";
        private const string TEXT_FIND_AMOUNT      = "Tap here your amount";

        /// <summary>
        /// The money form. Init, Close and Quit cast it to each of the six observer interfaces, so
        /// it must implement all of them or the casts throw InvalidCastException. It is also the
        /// owner passed to every dialog opened here.
        /// </summary>
        private Form formMoney;

        /// <summary>
        /// Owner of the currency dialog in Init when not running stand-alone;
        /// BringParentFormToFront checks it for null before use.
        /// </summary>
        private Form parentForm;

        private TabControl tabControlMoney;
        private ListView listViewAccount, listViewTransaction;
        /// <summary>
        /// menuItemMainAdd is switched by EnableButtonAdd, while the context Modify and Delete
        /// items are switched by SetCurrent according to the visible tab's selection.
        /// </summary>
        private MenuItem menuItemContextModify, menuItemMainAdd, menuItemContextDelete, menuItemRegistration;
        private DropDownMenu dropDownMenuTAccount;
        private Label labelReconciledTitle, labelReconciledContent, labelWorthTitle, labelWorthContent;
        private DateTimePicker dateTimePickerTDate;
        private InputPanel inputPanel;
        private MenuItem menuItemQuitMPE;
        private DropDownMenu dropDownMenuProfile, dropDownMenuSAccount;
        private ListView listViewScheduled;
        private ImageList imageListAccountLarge, imageListAccountSmall;
        private DropDownMenu dropDownMenuShow;
        private Label labelProfileWorthTitle, labelProfileWorthContent;
        private Panel panelTransaction;
        private ImageButton imageButtonFindPrevious, imageButtonFindNext;
        private TextBox textBoxFind;
        private FindToolBox findToolBox;
        private TabPage tabPageAccounts, tabPageTransactions, tabPageScheduled;
        private Panel panelAccount;
        private Panel panelScheduled;
        private ImageButton imageButtonGotoToday, imageButtonPrevious, imageButtonNext, imageButtonQuickPrevious, imageButtonQuickNext, imageButtonFind;
        private ColumnHeader columnHeaderADescription, columnHeaderAWorthBalance, columnHeaderACurrency;
        private ColumnHeader columnHeaderBCategory, columnHeaderBDescription, columnHeaderBReconciled, columnHeaderBAmount;
        private ColumnHeader columnHeaderSDate, columnHeaderSDescription, columnHeaderSAmount;
        private Panel panelMoney;
        private Panel panelAccountsInfo;
        private Panel panelTransactionsInfo;
        /// <summary>
        /// Present in the context menu only while the transactions tab is shown. SwitchTab adds it
        /// together with menuItemContextSeparator on that tab and removes both on the other tabs.
        /// </summary>
        private MenuItem menuItemContextReconciled;
        private MenuItem menuItemContextSeparator;
        private ContextMenu contextMenu;

        /// <summary>
        /// Instances created in Init and used only to register and unregister the form. Delete
        /// reaches listeners through static calls on AccountNotifier and TransactionNotifier
        /// instead of through these instances.
        /// </summary>
        private ProfileNotifier profileNotifier;
        private AccountNotifier accountNotifier;
        private CurrencyNotifier currencyNotifier;
        private TransactionNotifier transactionNotifier;
        private CategoryNotifier categoryNotifier;
        private ParameterNotifier parameterNotifier;

        /// <summary>
        /// Created in Init. Nearly every method reads it, so none of them may run before Init.
        /// </summary>
        private MoneyContext context;

        /// <summary>
        /// Does nothing. The controls arrive through the Register methods and the state is built by
        /// Init.
        /// </summary>
        public MoneyMediator()
        {
        }

        /// <summary>
        /// Order matters here. The context must exist before Activate reads its cached screen.
        /// Scheduled transactions are processed before any list is loaded, so the lists show the
        /// result. Parameters and the local currency are settled before LoadAccounts formats
        /// amounts and account labels, and the notifiers are subscribed only after the first load.
        /// standAlone picks the dialog owner and disables the quit item; splashForm is used only as
        /// that owner.
        /// </summary>
        public void Init(bool standAlone, MoneySplashForm splashForm)
        {
            context = new MoneyContext();

            this.Activate();

            // PulseNotifier.Pulse is called between the start-up stages: here before the scheduled
            // processing, again after the data load, and once at the end.
            PulseNotifier.Pulse();

            TransactionMapper.ProcessScheduled();

            formMoney.Text = ApplicationSingleton.ApplicationName;

            textBoxFind.Text = TEXT_FIND_DESCRIPTION;

            // Registration is offered only while VersionSingleton reports a demo version, and the
            // quit item is enabled only when not running stand-alone.
            this.menuItemRegistration.Enabled = VersionSingleton.DemoVersion;
            this.menuItemQuitMPE.Enabled      = !standAlone;

            // Item order fixes the meaning of the index. 0 is the large-icon view and 1 the
            // details view, which SetView and every write of dropDownMenuShow.SelectedIndex below
            // rely on.
            dropDownMenuShow.AddItem("Icons");
            dropDownMenuShow.AddItem("Details");

            // Starting at 0 makes the first SwitchTab treat the accounts tab as the tab being
            // left.
            context.PreviousTab = 0;

            Param param;
            ParamList parameters = ParameterManager.GetParamList();

            // Each of the three parameters follows the same pattern. When it is missing, it is
            // created with its default, saved, added to the cached list and applied. Otherwise its
            // stored text goes through bool.Parse, which accepts true or false in any letter case
            // and throws FormatException for anything else.
            param = parameters.Find("MONEY_SHOW_AMOUNTS_IN_LOCAL_CURRENCY");

            if (param == null)
            {
                param = new Param("MONEY_SHOW_AMOUNTS_IN_LOCAL_CURRENCY", "false");
                ParameterMapper.Save(param);
                parameters.Add(param);
                context.ShowAmountsInLocalCurrency = false;
            }
            else
            {
                context.ShowAmountsInLocalCurrency = bool.Parse(param.Value);
            }

            context.LocalCurrency = CurrencyMapper.LoadLocalCurrency();

            // The prompt appears only when no local currency exists, because the && stops at the
            // first false operand. After a Yes, CurrencyForm opens, owned by the splash form when
            // stand-alone or by the parent form otherwise. Application.DoEvents then processes
            // pending window messages and the local currency is read again. If the user leaves the
            // form without creating one, it stays null.
            if (context.LocalCurrency == null &&
                CreateLocalCurrencyMessageBox.Show() == DialogResult.Yes)
            {
                if (standAlone)
                {
                    FormManager.ShowDialogForm(splashForm, new CurrencyForm(splashForm, true));
                }
                else
                {
                    FormManager.ShowDialogForm(parentForm, new CurrencyForm(parentForm, true));
                }

                Application.DoEvents();
                
                context.LocalCurrency = CurrencyMapper.LoadLocalCurrency();
            }

            // A missing icon parameter defaults to false, which gives the details view and
            // dropdown index 1. A stored true selects the large-icon view and index 0.
            param = parameters.Find("MONEY_SHOW_ACCOUNTS_AS_ICONS");

            if (param == null)
            {
                param = new Param("MONEY_SHOW_ACCOUNTS_AS_ICONS", "false");
                ParameterMapper.Save(param);
                parameters.Add(param);
                listViewAccount.View           = View.Details;
                dropDownMenuShow.SelectedIndex = 1;
            }
            else if (bool.Parse(param.Value))
            {
                listViewAccount.View           = View.LargeIcon;
                dropDownMenuShow.SelectedIndex = 0;
            }
            else
            {
                listViewAccount.View           = View.Details;
                dropDownMenuShow.SelectedIndex = 1;
            }

            // Cross-profile transfers default to allowed. The flag is only handed on to
            // TransactionForm by Add and Modify.
            param = parameters.Find("MONEY_ALLOW_CROSS_PROFILE_TRANSFERS");

            if (param == null)
            {
                param = new Param("MONEY_ALLOW_CROSS_PROFILE_TRANSFERS", "true");
                ParameterMapper.Save(param);
                parameters.Add(param);
                context.AllowCrossProfileTransfers = true;
            }
            else
            {
                context.AllowCrossProfileTransfers = bool.Parse(param.Value);
            }

            // Profiles are loaded with DontSetProfile raised, so SetProfile does not load accounts
            // if the profile selection change reaches it. The accounts are then loaded once,
            // explicitly, under DontSetAccount, so SetAccountInTransactionView and
            // SetAccountInScheduledView skip their loads while LoadAccounts selects a dropdown
            // item. Each flag is lowered right after its call.
            context.DontSetProfile = true;
            this.LoadProfiles(-1);
            context.DontSetProfile = false;
            context.DontSetAccount = true;
            this.LoadAccounts(-1, false);
            context.DontSetAccount = false;
            // Runs after loading because the Add item depends on whether any profile or account
            // exists.
            this.EnableButtonAdd();

            PulseNotifier.Pulse();

            // The form itself is registered as the observer of each notifier. Close and Quit
            // unregister these same six instances.
            profileNotifier = new ProfileNotifier();
            profileNotifier.Register((ProfileObserver) formMoney);
            accountNotifier = new AccountNotifier();
            accountNotifier.Register((AccountObserver) formMoney);
            currencyNotifier = new CurrencyNotifier();
            currencyNotifier.Register((CurrencyObserver) formMoney);
            transactionNotifier = new TransactionNotifier();
            transactionNotifier.Register((TransactionObserver) formMoney);
            categoryNotifier = new CategoryNotifier();
            categoryNotifier.Register((CategoryObserver) formMoney);
            parameterNotifier = new ParameterNotifier();
            parameterNotifier.Register((ParameterObserver) formMoney);

            PulseNotifier.Pulse();
        }

        /// <summary>
        /// Method used to process Accounts, Transactions and Scheduled tabs change in Money.
        /// </summary>
        public void SwitchTab()
        {
            // Called first because the Add rule differs per tab: the accounts tab needs a profile,
            // and the other two tabs need an account.
            this.EnableButtonAdd();

            // PreviousTab still holds the tab being left, so an open date dropdown on the
            // transactions tab is closed when the user leaves it.
            if (context.PreviousTab == 1)
            {
                dateTimePickerTDate.CloseDropDown();
            }

            if (tabControlMoney.SelectedIndex == 0)
            {
                // The Contains test makes the removal happen only once, whichever tab the user
                // comes from.
                if (this.contextMenu.MenuItems.Contains(this.menuItemContextReconciled))
                {
                    this.contextMenu.MenuItems.Remove(this.menuItemContextSeparator);
                    this.contextMenu.MenuItems.Remove(this.menuItemContextReconciled);
                }

                // Coming back to the accounts tab selects the list item at the index of the
                // dropdown of the tab just left. This works because LoadAccounts adds the list
                // items and both dropdowns' items in the same row order. For example, transactions
                // dropdown index 2 selects listViewAccount.Items[2].
                if (listViewAccount.Items.Count > 0)
                {
                    if (context.PreviousTab == 1)
                    {
                        listViewAccount.Items[dropDownMenuTAccount.SelectedIndex].Selected = true;
                    }
                    else if (context.PreviousTab == 2)
                    {
                        listViewAccount.Items[dropDownMenuSAccount.SelectedIndex].Selected = true;
                    }
                }
            }
            else if (tabControlMoney.SelectedIndex == 1)
            {
                if (! this.contextMenu.MenuItems.Contains(this.menuItemContextReconciled))
                {
                    // A new separator item is created each time. The field then refers to it, so a
                    // later removal takes out this same instance.
                    this.menuItemContextSeparator      = new MenuItem();
                    this.menuItemContextSeparator.Text = "-";

                    this.contextMenu.MenuItems.Add(this.menuItemContextSeparator);
                    this.contextMenu.MenuItems.Add(this.menuItemContextReconciled);
                }

                if (listViewAccount.Items.Count > 0)
                {
                    // From the accounts tab the dropdown follows the account list. One selected
                    // account sets the same index, while no selection or several selections fall
                    // back to the first account at index 0. From the scheduled tab the dropdown
                    // copies the scheduled dropdown's index.
                    if (context.PreviousTab == 0)
                    {
                        if (listViewAccount.SelectedIndices.Count == 1)
                        {
                            if (dropDownMenuTAccount.SelectedIndex != listViewAccount.SelectedIndices[0])
                            {
                                dropDownMenuTAccount.SelectedIndex = listViewAccount.SelectedIndices[0];
                            }
                        }
                        else
                        {
                            if (dropDownMenuTAccount.SelectedIndex != 0)
                            {
                                dropDownMenuTAccount.SelectedIndex = 0;
                            }
                        }
                    }
                    else if (context.PreviousTab == 2)
                    {
                        if (dropDownMenuTAccount.SelectedIndex != dropDownMenuSAccount.SelectedIndex)
                        {
                            dropDownMenuTAccount.SelectedIndex = dropDownMenuSAccount.SelectedIndex;
                        }
                    }
                }
            }
            else if (tabControlMoney.SelectedIndex == 2)
            {
                if (this.contextMenu.MenuItems.Contains(this.menuItemContextReconciled))
                {
                    this.contextMenu.MenuItems.Remove(this.menuItemContextSeparator);
                    this.contextMenu.MenuItems.Remove(this.menuItemContextReconciled);
                }

                if (listViewAccount.Items.Count > 0)
                {
                    // Mirrors the transactions branch for the scheduled dropdown. From the
                    // accounts tab it follows the single selected account or falls back to index
                    // 0, and from the transactions tab it copies that dropdown's index.
                    if (context.PreviousTab == 0)
                    {
                        if (listViewAccount.SelectedIndices.Count == 1)
                        {
                            if (dropDownMenuSAccount.SelectedIndex != listViewAccount.SelectedIndices[0])
                            {
                                dropDownMenuSAccount.SelectedIndex = listViewAccount.SelectedIndices[0];
                            }
                        }
                        else
                        {
                            if (dropDownMenuSAccount.SelectedIndex != 0)
                            {
                                dropDownMenuSAccount.SelectedIndex = 0;
                            }
                        }
                    }
                    else if (context.PreviousTab == 1)
                    {
                        if (dropDownMenuSAccount.SelectedIndex != dropDownMenuTAccount.SelectedIndex)
                        {
                            dropDownMenuSAccount.SelectedIndex = dropDownMenuTAccount.SelectedIndex;
                        }
                    }
                }
            }

            // SetCurrent refreshes the context items for the tab now shown. PreviousTab is updated
            // only after everything above has read the tab being left.
            this.SetCurrent();

            context.PreviousTab = tabControlMoney.SelectedIndex;
        }

        /// <summary>
        /// Method used to process Accounts, Transactions and Scheduled lists change in Money
        /// Used to set main menu item and context menu item visibility.
        /// </summary>
        public void SetCurrent()
        {
            // Modify and Delete are enabled only when exactly one item is selected. Modify, Delete
            // and Reconcile check the same condition again before acting.
            if (tabControlMoney.SelectedIndex == 0)
            {
                if (listViewAccount.SelectedIndices.Count == 1)
                {
                    menuItemContextModify.Enabled = true;
                    menuItemContextDelete.Enabled = true;
                }
                else
                {
                    menuItemContextModify.Enabled = false;
                    menuItemContextDelete.Enabled = false;
                }
            }
            else if (tabControlMoney.SelectedIndex == 1)
            {
                if (listViewTransaction.SelectedIndices.Count == 1)
                {
                    menuItemContextModify.Enabled     = true;
                    menuItemContextDelete.Enabled     = true;
                    menuItemContextReconciled.Enabled = true;
                    // The check mark comes from the TransactionInfo at the selected index. This
                    // relies on LoadTransactions filling Transactions in the same order as the
                    // list items.
                    menuItemContextReconciled.Checked = context.TransactionTab.Transactions[listViewTransaction.SelectedIndices[0]].Reconciled;
                }
                else
                {
                    menuItemContextModify.Enabled     = false;
                    menuItemContextDelete.Enabled     = false;
                    menuItemContextReconciled.Enabled = false;
                    menuItemContextReconciled.Checked = false;
                }
            }
            else if (tabControlMoney.SelectedIndex == 2)
            {
                if (listViewScheduled.SelectedIndices.Count == 1)
                {
                    menuItemContextModify.Enabled = true;
                    menuItemContextDelete.Enabled = true;
                }
                else
                {
                    menuItemContextModify.Enabled = false;
                    menuItemContextDelete.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Switches only the view; the MONEY_SHOW_ACCOUNTS_AS_ICONS parameter is not written here.
        /// Index 0 gives large icons and any other index gives details.
        /// </summary>
        public void SetView()
        {
            if (dropDownMenuShow.SelectedIndex == 0)
            {
                listViewAccount.View = View.LargeIcon;
            }
            else
            {
                listViewAccount.View = View.Details;
            }
        }

        /// <summary>
        /// Reloads the accounts of the newly chosen profile. -1 is passed wherever no particular
        /// item is to be reselected, and when no id matches, LoadAccounts falls back to index 0.
        /// Callers that change the profile selection themselves raise DontSetProfile to skip this
        /// reload.
        /// </summary>
        public void SetProfile()
        {
            if (! context.DontSetProfile)
            {
                this.LoadAccounts(-1, false);
            }
        }

        /// <summary>
        /// Reloads the transactions for the picked date unless DontSetDate is raised.
        /// NotifyInsertTransaction raises it while moving the date because it refreshes the view
        /// itself afterwards, which keeps the list from loading twice.
        /// </summary>
        public void SetDate()
        {
            if (! context.DontSetDate)
            {
                this.LoadTransactions(-1);
            }
        }

        /// <summary>
        /// Loads the account at the dropdown's index from AccountIds, whose positions match the
        /// dropdown items. The currency object is reloaded only when none is cached or the new
        /// account uses another currency id, so switching between accounts of one currency keeps
        /// the cached object.
        /// </summary>
        public void SetAccountInTransactionView()
        {
            if (! context.DontSetAccount)
            {
                context.TransactionTab.Account = AccountMapper.Load(context.AccountIds[dropDownMenuTAccount.SelectedIndex]);

                if (context.TransactionTab.Currency == null)
                {
                    context.TransactionTab.Currency = CurrencyMapper.Load(context.TransactionTab.Account.CurrencyId);
                }
                else if (context.TransactionTab.Currency.Id != context.TransactionTab.Account.CurrencyId)
                {
                    context.TransactionTab.Currency = CurrencyMapper.Load(context.TransactionTab.Account.CurrencyId);
                }

                // In local-currency mode the balances are divided by the account currency's rate:
                // a reconciled balance of 150 at rate 1.5 shows as 100. UpdateTransactionView
                // recomputes these same labels.
                if (context.ShowAmountsInLocalCurrency)
                {
                    labelReconciledContent.Text = Formator.Format(context.TransactionTab.Account.ReconciledBalance / context.TransactionTab.Currency.Rate);
                    labelWorthContent.Text      = Formator.Format(context.TransactionTab.Account.WorthBalance / context.TransactionTab.Currency.Rate);
                }
                else
                {
                    labelReconciledContent.Text = Formator.Format(context.TransactionTab.Account.ReconciledBalance);
                    labelWorthContent.Text      = Formator.Format(context.TransactionTab.Account.WorthBalance);
                }

                // The list is rebuilt last, after the account and currency it reads are in place;
                // -1 leaves no transaction selected.
                this.LoadTransactions(-1);
            }
        }

        /// <summary>
        /// Same flow as SetAccountInTransactionView, for the scheduled tab, which has no balance
        /// labels. Its currency is still needed because LoadScheduledTransactions divides by its
        /// rate in local-currency mode.
        /// </summary>
        public void SetAccountInScheduledView()
        {
            if (! context.DontSetAccount)
            {
                context.ScheduledTransactionTab.Account = AccountMapper.Load(context.AccountIds[dropDownMenuSAccount.SelectedIndex]);

                if (context.ScheduledTransactionTab.Currency == null)
                {
                    context.ScheduledTransactionTab.Currency = CurrencyMapper.Load(context.ScheduledTransactionTab.Account.CurrencyId);
                }
                else if (context.ScheduledTransactionTab.Currency.Id != context.ScheduledTransactionTab.Account.CurrencyId)
                {
                    context.ScheduledTransactionTab.Currency = CurrencyMapper.Load(context.ScheduledTransactionTab.Account.CurrencyId);
                }

                this.LoadScheduledTransactions(-1);
            }
        }

        public void ImportQif()
        {
            // Only the Add item state is refreshed after the import dialog; no list is reloaded
            // here.
            FormManager.ShowDialogForm(formMoney, new ImportQifForm(formMoney));
            this.EnableButtonAdd();
        }

        public void ExportQif()
        {
            FormManager.ShowDialogForm(formMoney, new ExportQifForm(formMoney));
        }

        /// <summary>
        /// Only the picker value changes here; this method does not reload the transaction list
        /// itself. AddDays keeps whatever time of day the picker's value holds.
        /// </summary>
        public void PreviousDay()
        {
            dateTimePickerTDate.Value = dateTimePickerTDate.Value.AddDays(-1);
        }

        public void NextDay()
        {
            dateTimePickerTDate.Value = dateTimePickerTDate.Value.AddDays(1);
        }

        /// <summary>
        /// Does nothing without accounts, since the dropdown index would then have no id to look
        /// up. The mapper returns DateTime.MinValue when the chosen account has no transaction
        /// before the picked date; the user is then told, and the date is left unchanged.
        /// </summary>
        public void PreviousDateWithTransactions()
        {
            if (context.AccountIds.Count > 0)
            {
                DateTime prevDate = TransactionMapper.GetPreviousDateWithTransactions(context.AccountIds[dropDownMenuTAccount.SelectedIndex], dateTimePickerTDate.Value);

                if (prevDate.Equals(DateTime.MinValue))
                {
                    NoTransactionBeforeMessageBox.Show();
                    return;
                }

                dateTimePickerTDate.Value = prevDate;
            }
        }

        /// <summary>
        /// Forward counterpart of PreviousDateWithTransactions. DateTime.MinValue again means
        /// nothing was found, so the date stays where it is.
        /// </summary>
        public void NextDateWithTransactions()
        {
            if (context.AccountIds.Count > 0)
            {
                DateTime nextDate = TransactionMapper.GetNextDateWithTransactions(context.AccountIds[dropDownMenuTAccount.SelectedIndex], dateTimePickerTDate.Value);

                if (nextDate.Equals(DateTime.MinValue))
                {
                    NoTransactionAfterMessageBox.Show();
                    return;
                }

                dateTimePickerTDate.Value = nextDate;
            }
        }

        /// <summary>
        /// DateTime.Today is the current date at midnight.
        /// </summary>
        public void Today()
        {
            dateTimePickerTDate.Value = DateTime.Today;
        }

        /// <summary>
        /// DontSetFocus stays raised while the dialog is shown, so focus moving away from the find
        /// box and back does not make FindLostFocus or FindGotFocus toggle the input panel. Only
        /// the dialog is opened here; no list is changed.
        /// </summary>
        public void Add()
        {
            context.DontSetFocus = true;

            if (tabControlMoney.SelectedIndex == 0)
            {
                // An account is created in the profile chosen in the profile dropdown. The
                // trailing true is passed where Modify passes false.
                FormManager.ShowDialogForm(formMoney, new AccountForm(formMoney, context.ProfileIds[dropDownMenuProfile.SelectedIndex], true));
            }
            else if (tabControlMoney.SelectedIndex == 1)
            {
                if (context.TransactionTab.Account != null)
                {
                    // Transactions start on the picked date and scheduled ones on today. The
                    // fourth argument is false on this tab and true on the scheduled tab. Nothing
                    // opens when the tab has no account.
                    FormManager.ShowDialogForm(formMoney, new TransactionForm(formMoney, dateTimePickerTDate.Value, context.TransactionTab.Account, false, context.AllowCrossProfileTransfers));
                }
            }
            else if (tabControlMoney.SelectedIndex == 2)
            {
                if (context.ScheduledTransactionTab.Account != null)
                {
                    FormManager.ShowDialogForm(formMoney, new TransactionForm(formMoney, DateTime.Today, context.ScheduledTransactionTab.Account, true, context.AllowCrossProfileTransfers));
                }
            }

            context.DontSetFocus = false;
        }

        /// <summary>
        /// Each branch turns the single selected row back into an id through the list kept parallel
        /// to it: AccountIds for accounts, and the tab's Transactions for both transaction tabs.
        /// DontSetFocus guards the input panel as in Add.
        /// </summary>
        public void Modify()
        {
            context.DontSetFocus = true;

            if (tabControlMoney.SelectedIndex == 0)
            {
                if (listViewAccount.SelectedIndices.Count == 1)
                {
                    FormManager.ShowDialogForm(formMoney, new AccountForm(formMoney, context.AccountIds[listViewAccount.SelectedIndices[0]], false));
                }
            }
            else if (tabControlMoney.SelectedIndex == 1)
            {
                if (context.TransactionTab.Account != null && listViewTransaction.SelectedIndices.Count == 1)
                {
                    FormManager.ShowDialogForm(formMoney, new TransactionForm(formMoney, context.TransactionTab.Transactions[listViewTransaction.SelectedIndices[0]].Id, context.TransactionTab.Account, context.AllowCrossProfileTransfers));
                }
            }
            else if (tabControlMoney.SelectedIndex == 2)
            {
                if (context.ScheduledTransactionTab.Account != null && listViewScheduled.SelectedIndices.Count == 1)
                {
                    FormManager.ShowDialogForm(formMoney, new TransactionForm(formMoney, context.ScheduledTransactionTab.Transactions[listViewScheduled.SelectedIndices[0]].Id, context.ScheduledTransactionTab.Account, context.AllowCrossProfileTransfers));
                }
            }

            context.DontSetFocus = false;
        }

        /// <summary>
        /// Nothing is removed from the lists here. After the mapper deletes, the static notifier
        /// call announces the id, and refreshing the views is left to that notification.
        /// </summary>
        public void Delete()
        {
            if (tabControlMoney.SelectedIndex == 0)
            {
                if (listViewAccount.SelectedIndices.Count == 1)
                {
                    if (DeleteAccountMessageBox.Show() == DialogResult.Yes)
                    {
                        // The wait cursor is reset in finally, so it is restored even when the
                        // mapper throws.
                        Cursor.Current = Cursors.WaitCursor;

                        try
                        {
                            int accountId = context.AccountIds[listViewAccount.SelectedIndices[0]];

                            // The account is announced as deleted only when AccountMapper.Delete
                            // returns true.
                            if (AccountMapper.Delete(accountId, false))
                            {
                                AccountNotifier.Delete(accountId);
                            }
                        }
                        finally
                        {
                            Cursor.Current = Cursors.Default;
                        }
                    }
                }
            }
            else if (tabControlMoney.SelectedIndex == 1)
            {
                if (listViewTransaction.SelectedIndices.Count == 1)
                {
                    if (DeleteTransactionMessageBox.Show() == DialogResult.Yes)
                    {
                        // The TransactionInfo at the selected index supplies both the id and the
                        // category type that TransactionMapper.Delete takes. Its result is not
                        // checked, so the notification follows in every case.
                        TransactionInfo info = context.TransactionTab.Transactions[listViewTransaction.SelectedIndices[0]];

                        TransactionMapper.Delete(info.Id, info.CategoryType);
                        TransactionNotifier.Delete(info.Id);
                    }
                }
            }
            else if (tabControlMoney.SelectedIndex == 2)
            {
                if (listViewScheduled.SelectedIndices.Count == 1)
                {
                    if (DeleteTransactionMessageBox.Show() == DialogResult.Yes)
                    {
                        TransactionInfo info = context.ScheduledTransactionTab.Transactions[listViewScheduled.SelectedIndices[0]];

                        TransactionMapper.Delete(info.Id, info.CategoryType);
                        TransactionNotifier.Delete(info.Id);
                    }
                }
            }
        }

        /// <summary>
        /// After the mapper processes scheduled transactions, only the data behind the visible tab
        /// is reloaded. Each reload reselects the current row by id, or passes -1 when not exactly
        /// one row is selected. A dropdown SelectedIndex of at least 0 marks a tab whose account
        /// has been chosen, and only such tabs are reloaded.
        /// </summary>
        public void ProcessScheduled()
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                TransactionMapper.ProcessScheduled();

                if (tabControlMoney.SelectedIndex == 0)
                {
                    if (listViewAccount.SelectedIndices.Count == 1)
                    {
                        this.LoadAccounts(context.AccountIds[listViewAccount.SelectedIndices[0]], false);
                    }
                    else
                    {
                        this.LoadAccounts(-1, false);
                    }
                }
                else if (tabControlMoney.SelectedIndex == 1)
                {
                    if (listViewTransaction.SelectedIndices.Count == 1)
                    {
                        this.UpdateTransactionView(context.TransactionTab.Transactions[listViewTransaction.SelectedIndices[0]].Id);
                    }
                    else
                    {
                        this.UpdateTransactionView(-1);
                    }

                    // On the transactions tab the scheduled list is rebuilt too, but only once its
                    // dropdown has a selection, because LoadScheduledTransactions reads that
                    // index.
                    if (dropDownMenuSAccount.SelectedIndex >= 0)
                    {
                        if (listViewScheduled.SelectedIndices.Count == 1)
                        {
                            this.LoadScheduledTransactions(context.ScheduledTransactionTab.Transactions[listViewScheduled.SelectedIndices[0]].Id);
                        }
                        else
                        {
                            this.LoadScheduledTransactions(-1);
                        }
                    }
                }
                else if (tabControlMoney.SelectedIndex == 2)
                {
                    // On the scheduled tab, when the transactions dropdown has a selection, both
                    // tabs' lists are reloaded and UpdateTransactionView refreshes the balances.
                    // Otherwise UpdateScheduledTransactionView refreshes the balances and the
                    // scheduled list alone.
                    if (dropDownMenuTAccount.SelectedIndex >= 0)
                    {
                        if (listViewTransaction.SelectedIndices.Count == 1)
                        {
                            this.UpdateTransactionView(context.TransactionTab.Transactions[listViewTransaction.SelectedIndices[0]].Id);
                        }
                        else
                        {
                            this.UpdateTransactionView(-1);
                        }

                        if (listViewScheduled.SelectedIndices.Count == 1)
                        {
                            this.LoadScheduledTransactions(context.ScheduledTransactionTab.Transactions[listViewScheduled.SelectedIndices[0]].Id);
                        }
                        else
                        {
                            this.LoadScheduledTransactions(-1);
                        }
                    }
                    else
                    {
                        if (listViewScheduled.SelectedIndices.Count == 1)
                        {
                            this.UpdateScheduledTransactionView(context.ScheduledTransactionTab.Transactions[listViewScheduled.SelectedIndices[0]].Id);
                        }
                        else
                        {
                            this.UpdateScheduledTransactionView(-1);
                        }
                    }
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// After the money tables are reset, the local currency is read again and may be null, all
        /// account-derived state is cleared, and profiles are reloaded under DontSetProfile. If no
        /// profile rows exist, LoadProfiles clears the account state once more and leaves the
        /// profile dropdown without a new selection.
        /// </summary>
        public void ResetDatabase()
        {
            if (ResetDatabaseMessageBox.Show() == DialogResult.Yes)
            {
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    MpeDatabase.CreateMpeDatabaseInstance().ResetMoneyTables();
                    context.LocalCurrency = CurrencyMapper.LoadLocalCurrency();
                    this.ResetAccountContext();
                    context.DontSetProfile = true;
                    this.LoadProfiles(-1);
                    context.DontSetProfile = false;
                    this.EnableButtonAdd();
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Shows the wait cursor while the database is compacted; no view is reloaded.
        /// </summary>
        public void CompactDatabase()
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                MpeDatabase.CreateMpeDatabaseInstance().Compact();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs only when at least one profile exists, since the reload below reads ProfileIds at
        /// the dropdown index. Unlike the other profile reloads, this one does not raise
        /// DontSetProfile. So if the selection reaches SetProfile, it reloads the accounts with
        /// their new balances.
        /// </summary>
        public void RecomputeBalances()
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                if (context.ProfileIds.Count > 0)
                {
                    AccountMapper.RecomputeBalances();
                    this.LoadProfiles(context.ProfileIds[dropDownMenuProfile.SelectedIndex]);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        public void ShowProfiles()
        {
            FormManager.ShowDialogForm(formMoney, new ProfilesForm(formMoney));
        }

        public void ShowCurrencies()
        {
            FormManager.ShowDialogForm(formMoney, new CurrenciesForm(formMoney));
        }

        public void ShowCategories()
        {
            FormManager.ShowDialogForm(formMoney, new CategoriesForm(formMoney));
        }

        public void ShowOptions()
        {
            FormManager.ShowDialogForm(formMoney, new OptionsForm(formMoney, 0));
        }

        public void ShowContent()
        {
            Shell.RunCommand("peghelp.exe", "MPEMoney.htm#Main_Contents");
        }

        /// <summary>
        /// The key is registered and the menu item disabled only when the dialog returns Yes and
        /// reports success; any other outcome leaves both as they were.
        /// </summary>
        public void ShowRegistration()
        {
            RegistrationForm regitrationForm = new RegistrationForm(formMoney);

            FormManager.ShowDialogForm(formMoney, regitrationForm);

            if (regitrationForm.Result == DialogResult.Yes && regitrationForm.Registered)
            {
                VersionSingleton.Register(regitrationForm.Key);
                menuItemRegistration.Enabled = false;
            }
        }

        public void ShowAbout()
        {
            FormManager.ShowDialogForm(formMoney, new AboutForm(formMoney));
        }

        /// <summary>
        /// The three report entries open the same filter form and differ only in the MoneyReport
        /// value passed.
        /// </summary>
        public void ShowNetWorthReport()
        {
            FormManager.ShowDialogForm(formMoney, new ReportFiltersForm(formMoney, MoneyReport.NetWorth));
        }

        public void ShowProfitAndLossReport()
        {
            FormManager.ShowDialogForm(formMoney, new ReportFiltersForm(formMoney, MoneyReport.ProfitAndLoss));
        }

        public void ShowTransactionReport()
        {
            FormManager.ShowDialogForm(formMoney, new ReportFiltersForm(formMoney, MoneyReport.Transactions));
        }

        public void ShowInformation()
        {
            FormManager.ShowDialogForm(formMoney, new InformationForm(formMoney));
        }

        /// <summary>
        /// Acts only on the transactions tab with exactly one row selected. The menu check is
        /// flipped first, and its new state becomes the stored value. SetCurrent set it from the
        /// row's Reconciled flag, so an unreconciled row gives Checked false, toggled to true, then
        /// Reconcile(id, true). UpdateTransactionView then refreshes the balances and rebuilds the
        /// list with the same id reselected, so its marker column reflects the stored flag.
        /// </summary>
        public void Reconcile()
        {
            if (tabControlMoney.SelectedIndex == 1 && listViewTransaction.SelectedIndices.Count == 1)
            {
                menuItemContextReconciled.Checked = ! menuItemContextReconciled.Checked;

                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    TransactionMapper.Reconcile(context.TransactionTab.Transactions[listViewTransaction.SelectedIndices[0]].Id, menuItemContextReconciled.Checked);
                    this.UpdateTransactionView(context.TransactionTab.Transactions[listViewTransaction.SelectedIndices[0]].Id);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Does nothing when no parent form was registered.
        /// </summary>
        public void BringParentFormToFront()
        {
            if (this.parentForm != null)
            {
                parentForm.BringToFront();
            }
        }

        /// <summary>
        /// Unregisters the form from all six notifiers before it closes, so later notifications no
        /// longer reach it. The input panel is lowered if it is up, and the tab control is disposed
        /// before the form is closed. Quit repeats these steps and adds MPENotifier.Quit, so
        /// changes here belong in both.
        /// </summary>
        public void Close()
        {
            this.profileNotifier.Unregister((ProfileObserver) formMoney);
            this.accountNotifier.Unregister((AccountObserver) formMoney);
            this.currencyNotifier.Unregister((CurrencyObserver) formMoney);
            this.transactionNotifier.Unregister((TransactionObserver) formMoney);
            this.categoryNotifier.Unregister((CategoryObserver) formMoney);
            this.parameterNotifier.Unregister((ParameterObserver) formMoney);

            if (inputPanel.Enabled)
            {
                inputPanel.Enabled = false;
            }

            tabControlMoney.Dispose();
            formMoney.Close();
        }

        /// <summary>
        /// Same teardown as Close, followed by MPENotifier.Quit once the money form is closed.
        /// </summary>
        public void Quit()
        {
            this.profileNotifier.Unregister((ProfileObserver) formMoney);
            this.accountNotifier.Unregister((AccountObserver) formMoney);
            this.currencyNotifier.Unregister((CurrencyObserver) formMoney);
            this.transactionNotifier.Unregister((TransactionObserver) formMoney);
            this.categoryNotifier.Unregister((CategoryObserver) formMoney);
            this.parameterNotifier.Unregister((ParameterObserver) formMoney);

            if (inputPanel.Enabled)
            {
                inputPanel.Enabled = false;
            }

            tabControlMoney.Dispose();
            formMoney.Close();

            MPENotifier.Quit();
        }

        /// <summary>
        /// Reloads the profile dropdown with DontSetProfile raised, so the accounts are not
        /// reloaded. With no profiles before, -1 lets the first row be selected. Otherwise the
        /// current profile's id is reselected, wherever the new row lands in the order. The Add
        /// item is re-evaluated because a first profile enables it on the accounts tab.
        /// </summary>
        public void NotifyInsertProfile(Profile profile)
        {
            context.DontSetProfile = true;

            if (context.ProfileIds.Count == 0)
            {
                this.LoadProfiles(-1);
            }
            else
            {
                this.LoadProfiles(context.ProfileIds[dropDownMenuProfile.SelectedIndex]);
            }

            context.DontSetProfile = false;
            this.EnableButtonAdd();
        }

        /// <summary>
        /// Rebuilds the profile names with the current profile still selected, under
        /// DontSetProfile, so the account lists stay as they are.
        /// </summary>
        public void NotifyUpdateProfile(Profile profile)
        {
            context.DontSetProfile = true;
            this.LoadProfiles(context.ProfileIds[dropDownMenuProfile.SelectedIndex]);
            context.DontSetProfile = false;
        }

        /// <summary>
        /// The id at the current index is read before any reload. When the deleted profile was the
        /// current one, the reload runs without DontSetProfile, so the selection falls to index 0
        /// and SetProfile can load that profile's accounts. If no profile is left, LoadProfiles
        /// clears the account state, and EnableButtonAdd then disables Add on every tab. Otherwise
        /// the current profile is kept and the accounts stay as they are.
        /// </summary>
        public void NotifyDeleteProfile(int profileId)
        {
            if (profileId == context.ProfileIds[dropDownMenuProfile.SelectedIndex])
            {
                this.LoadProfiles(-1);
                this.EnableButtonAdd();
            }
            else
            {
                context.DontSetProfile = true;
                this.LoadProfiles(context.ProfileIds[dropDownMenuProfile.SelectedIndex]);
                context.DontSetProfile = false;
            }
        }

        /// <summary>
        /// Rebuilds the account list and both dropdowns. A known account is reselected by id, while
        /// null loads without a target, so index 0 is used.
        /// </summary>
        public void NotifyInsertAccount(Account account)
        {
            if (account == null)
            {
                this.LoadAccounts(-1, false);
            }
            else
            {
                this.LoadAccounts(account.Id, false);
            }
        }

        public void NotifyUpdateAccount(Account account)
        {
            this.LoadAccounts(account.Id, false);
        }

        /// <summary>
        /// A deleted account cannot be reselected, so -1 is passed and the first remaining account
        /// becomes the dropdown choice.
        /// </summary>
        public void NotifyDeleteAccount(int accountId)
        {
            this.LoadAccounts(-1, false);
        }

        /// <summary>
        /// Matters only while no local currency is known. The inserted currency is then taken as
        /// the local one, and the profile total is reset to 0, with its code appended unless
        /// amounts are shown in local currency. With a local currency already set, nothing changes.
        /// </summary>
        public void NotifyInsertCurrency(Currency currency)
        {
            if (context.LocalCurrency == null)
            {
                context.LocalCurrency = currency;
                this.SetProfileAmount(0);
            }
        }

        /// <summary>
        /// Each cached currency object with the updated id is replaced, so later divisions use the
        /// new rate.
        /// </summary>
        public void NotifyUpdateCurrency(Currency currency)
        {
            if (context.LocalCurrency != null && context.LocalCurrency.Id == currency.Id)
            {
                context.LocalCurrency = currency;
            }

            if (context.TransactionTab.Currency != null &&
                context.TransactionTab.Currency.Id == currency.Id)
            {
                context.TransactionTab.Currency = currency;
            }

            if (context.ScheduledTransactionTab.Currency != null &&
                context.ScheduledTransactionTab.Currency.Id == currency.Id)
            {
                context.ScheduledTransactionTab.Currency = currency;
            }

            // The accounts are then reloaded to redraw amounts and labels, reselecting the account
            // that matters for the visible tab: the single selected list item on the accounts tab,
            // or the account of that tab's dropdown. Without accounts, only the profile total is
            // redrawn, and only when the updated currency is the local one.
            if (context.AccountIds.Count > 0)
            {
                if (tabControlMoney.SelectedIndex == 0)
                {
                    if (listViewAccount.SelectedIndices.Count == 1)
                    {
                        this.LoadAccounts(context.AccountIds[listViewAccount.SelectedIndices[0]], false);
                    }
                    else
                    {
                        this.LoadAccounts(-1, false);
                    }
                }
                else if (tabControlMoney.SelectedIndex == 1)
                {
                    this.LoadAccounts(context.AccountIds[dropDownMenuTAccount.SelectedIndex], false);
                }
                else if (tabControlMoney.SelectedIndex == 2)
                {
                    this.LoadAccounts(context.AccountIds[dropDownMenuSAccount.SelectedIndex], false);
                }
            }
            else
            {
                if (context.LocalCurrency != null && context.LocalCurrency.Id == currency.Id)
                {
                    this.SetProfileAmount(0);
                }
            }
        }

        /// <summary>
        /// Losing the local currency sets it to null and redraws the profile total as a bare 0
        /// without a code.
        /// </summary>
        public void NotifyDeleteCurrency(int currencyId)
        {
            if (context.LocalCurrency != null && context.LocalCurrency.Id == currencyId)
            {
                context.LocalCurrency = null;
                this.SetProfileAmount(0);
            }
        }

        /// <summary>
        /// A non-scheduled transaction moves the picker to its date with DontSetDate raised, so
        /// SetDate does not reload; the reload below then selects the new row. For example, a
        /// transaction of the shown account dated two days after the picked date brings up that day
        /// with the new row selected. On the accounts tab nothing is reloaded here.
        /// </summary>
        public void NotifyInsertTransaction(Transaction transaction)
        {
            if (! transaction.Scheduled)
            {
                context.DontSetDate = true;
                dateTimePickerTDate.Value = transaction.Date;
                context.DontSetDate = false;
            }

            if (tabControlMoney.SelectedIndex == 1)
            {
                this.UpdateTransactionView(transaction.Id);

                // The scheduled list is rebuilt too when its dropdown has a selection. The new id
                // is reselected if the transaction belongs to that tab's account; otherwise the
                // current scheduled selection is kept.
                if (dropDownMenuSAccount.SelectedIndex >= 0)
                {
                    if (context.ScheduledTransactionTab.Account.Id == transaction.AccountId)
                    {
                        this.LoadScheduledTransactions(transaction.Id);
                    }
                    else
                    {
                        if (listViewScheduled.SelectedIndices.Count == 1)
                        {
                            this.LoadScheduledTransactions(context.ScheduledTransactionTab.Transactions[listViewScheduled.SelectedIndices[0]].Id);
                        }
                        else
                        {
                            this.LoadScheduledTransactions(-1);
                        }
                    }
                }
            }
            else if (tabControlMoney.SelectedIndex == 2)
            {
                // On the scheduled tab with a transactions dropdown selection, the transactions
                // view reselects the id only when the transaction belongs to its account, and the
                // scheduled list is rebuilt with the id. Without that selection,
                // UpdateScheduledTransactionView refreshes the balances and the scheduled list
                // alone.
                if (dropDownMenuTAccount.SelectedIndex >= 0)
                {
                    if (context.TransactionTab.Account.Id == transaction.AccountId)
                    {
                        this.UpdateTransactionView(transaction.Id);
                    }
                    else
                    {
                        this.UpdateTransactionView(-1);
                    }

                    this.LoadScheduledTransactions(transaction.Id);
                }
                else
                {
                    this.UpdateScheduledTransactionView(transaction.Id);
                }
            }
        }

        /// <summary>
        /// An edit is handled exactly like an insert, including moving the picker to the
        /// transaction's date.
        /// </summary>
        public void NotifyUpdateTransaction(Transaction transaction)
        {
            this.NotifyInsertTransaction(transaction);
        }

        /// <summary>
        /// The deleted id no longer appears in the reloaded rows, so no row ends up selected. Only
        /// the visible transaction tab is refreshed; on the transactions tab UpdateTransactionView
        /// also brings the balances up to date.
        /// </summary>
        public void NotifyDeleteTransaction(int transactionId)
        {
            if (tabControlMoney.SelectedIndex == 1)
            {
                this.UpdateTransactionView(transactionId);
            }
            else if (tabControlMoney.SelectedIndex == 2)
            {
                this.LoadScheduledTransactions(transactionId);
            }
        }

        /// <summary>
        /// Left empty; only an updated category makes the lists reload.
        /// </summary>
        public void NotifyInsertCategory(Category category)
        {
        }

        /// <summary>
        /// Both transaction lists show category names, so they are rebuilt, keeping the single
        /// selected row by id. Each list is skipped when its dropdown has no selection or it holds
        /// no rows.
        /// </summary>
        public void NotifyUpdateCategory(Category category)
        {
            if (dropDownMenuTAccount.SelectedIndex >= 0 && context.TransactionTab.Transactions.Count > 0)
            {
                if (listViewTransaction.SelectedIndices.Count == 1)
                {
                    this.LoadTransactions(context.TransactionTab.Transactions[listViewTransaction.SelectedIndices[0]].Id);
                }
                else
                {
                    this.LoadTransactions(-1);
                }
            }

            if (dropDownMenuSAccount.SelectedIndex >= 0 && context.ScheduledTransactionTab.Transactions.Count > 0)
            {
                if (listViewScheduled.SelectedIndices.Count == 1)
                {
                    this.LoadScheduledTransactions(context.ScheduledTransactionTab.Transactions[listViewScheduled.SelectedIndices[0]].Id);
                }
                else
                {
                    this.LoadScheduledTransactions(-1);
                }
            }
        }

        public void NotifyDeleteCategory(int categoryId)
        {
        }

        /// <summary>
        /// Reacts to the three parameters Init reads and ignores other names. bool.Parse throws
        /// FormatException on any value other than true or false.
        /// </summary>
        public void NotifyUpdateParameter(Param parameter)
        {
            if (parameter.Name.Equals("MONEY_SHOW_AMOUNTS_IN_LOCAL_CURRENCY"))
            {
                bool showAmounts = bool.Parse(parameter.Value);

                // A changed local-currency setting reloads the accounts with the same reselection
                // rule as NotifyUpdateCurrency. Without accounts, only the profile total is
                // redrawn, so its code suffix follows the new setting.
                if (context.ShowAmountsInLocalCurrency != showAmounts)
                {
                    context.ShowAmountsInLocalCurrency = showAmounts;

                    if (context.AccountIds.Count > 0)
                    {
                        if (tabControlMoney.SelectedIndex == 0)
                        {
                            if (listViewAccount.SelectedIndices.Count == 1)
                            {
                                this.LoadAccounts(context.AccountIds[listViewAccount.SelectedIndices[0]], false);
                            }
                            else
                            {
                                this.LoadAccounts(-1, false);
                            }
                        }
                        else if (tabControlMoney.SelectedIndex == 1)
                        {
                            this.LoadAccounts(context.AccountIds[dropDownMenuTAccount.SelectedIndex], false);
                        }
                        else if (tabControlMoney.SelectedIndex == 2)
                        {
                            this.LoadAccounts(context.AccountIds[dropDownMenuSAccount.SelectedIndex], false);
                        }
                    }
                    else
                    {
                        this.SetProfileAmount(0);
                    }
                }
            }
            else if (parameter.Name.Equals("MONEY_SHOW_ACCOUNTS_AS_ICONS"))
            {
                // Keeps the account view and the Show dropdown in step, as Init does.
                if (bool.Parse(parameter.Value))
                {
                    listViewAccount.View           = View.LargeIcon;
                    dropDownMenuShow.SelectedIndex = 0;
                }
                else
                {
                    listViewAccount.View           = View.Details;
                    dropDownMenuShow.SelectedIndex = 1;
                }
            }
            else if (parameter.Name.Equals("MONEY_ALLOW_CROSS_PROFILE_TRANSFERS"))
            {
                // Takes effect on the next TransactionForm opened by Add or Modify.
                context.AllowCrossProfileTransfers = bool.Parse(parameter.Value);
            }
        }

        /// <summary>
        /// Lays out the fixed-size parts of the three tabs for the current screen, but only when
        /// that screen differs from the one cached in the context, so activating again on the same
        /// screen does no layout work. Column widths add up to the visible width W: accounts
        /// (W-125)+90+35, transactions 50+(W-150)+20+80 up to 240 pixels or 100+(W-200)+20+80 above
        /// that, and scheduled 55+(W-135)+80.
        /// </summary>
        public void Activate()
        {
            Screen currentScreen = Screen.Current;

            if (context.CurrentScreen == null || ! context.CurrentScreen.Equals(currentScreen))
            {
                Rectangle visibleDesktop = inputPanel.VisibleDesktop;

                tabPageAccounts.Bounds                 = new Rectangle(4, 4, currentScreen.Bounds.Width - 8, visibleDesktop.Height);
                tabPageTransactions.Bounds             = new Rectangle(4, 4, currentScreen.Bounds.Width - 8, visibleDesktop.Height);
                tabPageScheduled.Bounds                = new Rectangle(4, 4, currentScreen.Bounds.Width - 8, visibleDesktop.Height);

                panelAccount.Bounds                    = new Rectangle(0, 0, currentScreen.Bounds.Width, 23);
                panelTransaction.Bounds                = new Rectangle(0, 0, currentScreen.Bounds.Width, 44);
                panelScheduled.Bounds                  = new Rectangle(0, 0, currentScreen.Bounds.Width, 23);

                dateTimePickerTDate.Bounds             = new Rectangle(1, 1, 88, 20);
                // The find row sits at y 44, below the date bar and the account dropdown. The text
                // box leaves 92 pixels on the right, where the find tool box starts at W-90.
                textBoxFind.Bounds                     = new Rectangle(1, 44, currentScreen.Bounds.Width - 92, 20);
                findToolBox.Location                   = new Point(currentScreen.Bounds.Width - 90, 44);

                // The date bar is laid out from the right edge with one-pixel gaps. On a 240-pixel
                // screen the quick-previous, previous, today, next and quick-next buttons start at
                // 105, 128, 147, 198 and 217, and the last one ends at 239.
                imageButtonGotoToday.Bounds            = new Rectangle(currentScreen.Bounds.Width - 93, 1, 50, 20);
                imageButtonPrevious.Bounds             = new Rectangle(currentScreen.Bounds.Width - 112, 1, 18, 20);
                imageButtonNext.Bounds                 = new Rectangle(currentScreen.Bounds.Width - 42, 1, 18, 20);
                imageButtonQuickPrevious.Bounds        = new Rectangle(currentScreen.Bounds.Width - 135, 1, 22, 20);
                imageButtonQuickNext.Bounds            = new Rectangle(currentScreen.Bounds.Width - 23, 1, 22, 20);

                imageButtonFind.Bounds                 = new Rectangle(currentScreen.Bounds.Width - 24, 22, 23, 21);
                imageButtonFindPrevious.Bounds         = new Rectangle(currentScreen.Bounds.Width - 48, 44, 23, 20);
                imageButtonFindNext.Bounds             = new Rectangle(currentScreen.Bounds.Width - 24, 44, 23, 20);

                dropDownMenuProfile.Location           = new Point(0, 1);
                dropDownMenuProfile.MaxLength          = visibleDesktop.Width - 80;

                dropDownMenuShow.Location              = new Point(visibleDesktop.Width - 1, 1);
                dropDownMenuShow.MaxLength             = 70;

                dropDownMenuTAccount.Location          = new Point(0, 22);
                dropDownMenuTAccount.MaxLength         = visibleDesktop.Width - 40;

                dropDownMenuSAccount.Location          = new Point(0, 1);
                dropDownMenuSAccount.MaxLength         = visibleDesktop.Width - 10;

                columnHeaderADescription.Width         = visibleDesktop.Width - 125;
                columnHeaderAWorthBalance.Width        = 90;
                columnHeaderACurrency.Width            = 35;

                // Narrow screens of at most 240 pixels get a 50-pixel category column and wider
                // ones get 100, with the description taking what remains: 90 at 240 wide, 120 at
                // 320 wide.
                if (visibleDesktop.Width <= 240)
                {
                    columnHeaderBCategory.Width            = 50;
                    columnHeaderBDescription.Width         = visibleDesktop.Width - 150;
                }
                else
                {
                    columnHeaderBCategory.Width            = 100;
                    columnHeaderBDescription.Width         = visibleDesktop.Width - 200;
                }

                columnHeaderBReconciled.Width          = 20;
                columnHeaderBAmount.Width              = 80;

                columnHeaderSDate.Width                = 55;
                columnHeaderSDescription.Width         = visibleDesktop.Width - 135;
                columnHeaderSAmount.Width              = 80;

                labelProfileWorthTitle.Bounds          = new Rectangle(4, 2, 64, 16);
                labelProfileWorthContent.Bounds        = new Rectangle(64, 2, visibleDesktop.Width - 68, 16);

                // Cached last, so the next Activate on the same screen skips all of the above.
                context.CurrentScreen = currentScreen;
            }
        }

        /// <summary>
        /// Sizes the parts that depend on the visible desktop, which shrinks while the input panel
        /// is up; ShowFind calls it again after toggling the find row. soft, the screen's Offset,
        /// is added to each height. Every list ends where its info panel begins. With visible
        /// height H, the account list runs from 23 for H-64 pixels to H-41, which is exactly the
        /// top of panelAccountsInfo.
        /// </summary>
        public void GotFocus()
        {
            Screen currentScreen = Screen.Current;

            Rectangle visibleDesktop = currentScreen.GetVisibleDesktop(inputPanel);
            int       soft           = currentScreen.Offset;

            tabControlMoney.Bounds       = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 1 + soft);

            listViewAccount.Bounds       = new Rectangle(-1, 23, visibleDesktop.Width + 2, visibleDesktop.Height - 64 + soft);
            panelAccountsInfo.Bounds     = new Rectangle(0, visibleDesktop.Height - 41 + soft, visibleDesktop.Width, 19);

            // The transactions tab has three layouts. With the find row shown, the input panel up
            // and a screen at least 320 tall, the info panel keeps one 19-pixel row showing only
            // the worth balance, with the reconciled labels hidden.
            if (context.ShowFind && inputPanel.Enabled && currentScreen.Bounds.Height >= 320)
            {
                listViewTransaction.Bounds         = new Rectangle(-1, 65, visibleDesktop.Width + 2, visibleDesktop.Height - 106 + soft);
                panelTransactionsInfo.Bounds       = new Rectangle(0, visibleDesktop.Height - 41 + soft, visibleDesktop.Width, 19);

                labelReconciledTitle.Visible       = false;
                labelReconciledContent.Visible     = false;
                labelWorthTitle.Bounds             = new Rectangle(4, 2, 70, 16);
                labelWorthContent.Bounds           = new Rectangle(74, 2, visibleDesktop.Width - 78, 16);
            }
            else if (currentScreen.Bounds.Height < 320 && currentScreen.Bounds.Width >= 320)
            {
                // A screen under 320 tall but at least 320 wide gets one info row split in halves.
                // At W 320 the reconciled value spans 74 to 156, the worth title starts at 160,
                // and its value starts at 234 with width 82. The list top is 65 with the find row
                // and 44 without, and its height is adjusted so it still ends at H-41.
                if (context.ShowFind)
                {
                    listViewTransaction.Bounds         = new Rectangle(-1, 65, visibleDesktop.Width + 2, visibleDesktop.Height - 106 + soft);
                }
                else
                {
                    listViewTransaction.Bounds         = new Rectangle(-1, 44, visibleDesktop.Width + 2, visibleDesktop.Height - 85 + soft);
                }

                panelTransactionsInfo.Bounds       = new Rectangle(0, visibleDesktop.Height - 41 + soft, visibleDesktop.Width, 19);

                labelReconciledTitle.Visible       = true;
                labelReconciledContent.Visible     = true;
                labelReconciledTitle.Bounds        = new Rectangle(4, 2, 70, 16);
                labelReconciledContent.Bounds      = new Rectangle(74, 2, visibleDesktop.Width / 2 - 78, 16);
                labelWorthTitle.Bounds             = new Rectangle(visibleDesktop.Width / 2, 2, 70, 16);
                labelWorthContent.Bounds           = new Rectangle(visibleDesktop.Width / 2 + 74, 2, visibleDesktop.Width / 2 - 78, 16);
            }
            else
            {
                // Otherwise the info panel grows to 37 pixels, with reconciled and worth on two
                // rows, starting at H-59. The list shrinks by the extra 18 pixels, so with the
                // find row it runs from 65 for H-124 pixels and again ends at H-59.
                if (context.ShowFind)
                {
                    listViewTransaction.Bounds         = new Rectangle(-1, 65, visibleDesktop.Width + 2, visibleDesktop.Height - 124 + soft);
                }
                else
                {
                    listViewTransaction.Bounds         = new Rectangle(-1, 44, visibleDesktop.Width + 2, visibleDesktop.Height - 103 + soft);
                }       

                panelTransactionsInfo.Bounds       = new Rectangle(0, visibleDesktop.Height - 59 + soft, visibleDesktop.Width, 37);

                labelReconciledTitle.Visible       = true;
                labelReconciledContent.Visible     = true;
                labelReconciledTitle.Bounds        = new Rectangle(4, 2, 70, 16);
                labelReconciledContent.Bounds      = new Rectangle(74, 2, visibleDesktop.Width - 78, 16);
                labelWorthTitle.Bounds             = new Rectangle(4, 20, 70, 16);
                labelWorthContent.Bounds           = new Rectangle(74, 20, visibleDesktop.Width - 78, 16);
            }

            // The scheduled tab has no info panel; its list runs from 23 to H-20.
            listViewScheduled.Bounds     = new Rectangle(-1, 23, visibleDesktop.Width + 2, visibleDesktop.Height - 43 + soft);

            panelMoney.Bounds            = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 1);
        }

        /// <summary>
        /// Toggles the find row. The transaction panel grows by 21 pixels, from the 44 set by
        /// Activate to 65, which is the list top GotFocus uses while the find row is shown, and
        /// shrinks back when it is hidden. Invalidate repaints the panel, and GotFocus then moves
        /// and resizes the list below it.
        /// </summary>
        public void ShowFind()
        {
            context.ShowFind = ! context.ShowFind;

            if (context.ShowFind)
            {
                panelTransaction.Height              = panelTransaction.Height + 21;
                imageButtonFindPrevious.Visible      = true;
                imageButtonFindNext.Visible          = true;
                textBoxFind.Visible                  = true;
                findToolBox.Visible                  = true;
            }
            else
            {
                panelTransaction.Height              = panelTransaction.Height - 21;
                imageButtonFindPrevious.Visible      = false;
                imageButtonFindNext.Visible          = false;
                textBoxFind.Visible                  = false;
                findToolBox.Visible                  = false;
            }

            panelTransaction.Invalidate();
            this.GotFocus();
        }

        /// <summary>
        /// Searches backward from the picked date in the account of the transactions dropdown and
        /// moves the picker to the date found. A placeholder or whitespace-only text skips the
        /// search and counts as not found. Amount searches parse the text with Double.Parse under
        /// the current culture, and text that does not parse also counts as not found. The
        /// local-currency flag and the tab's currency are passed along with the amount.
        /// </summary>
        public void FindPrevious()
        {
            if (context.AccountIds.Count > 0)
            {
                DateTime prevDate;

                // Read before the message box takes focus, so the find box can get focus back
                // afterwards.
                bool restoreFocus = textBoxFind.Focused;

                string strToFind;

                if (textBoxFind.Text == TEXT_FIND_DESCRIPTION || textBoxFind.Text == TEXT_FIND_AMOUNT)
                {
                    strToFind = "";
                }
                else
                {
                    strToFind = textBoxFind.Text;
                }

                if (strToFind.Trim().Length == 0)
                {
                    prevDate = DateTime.MinValue;
                }
                else
                {
                    if (findToolBox.Type == FindType.Description)
                    {
                        prevDate = TransactionMapper.FindPreviousDate(context.AccountIds[dropDownMenuTAccount.SelectedIndex], dateTimePickerTDate.Value, strToFind);
                    }
                    else
                    {
                        try
                        {
                            prevDate = TransactionMapper.FindPreviousDate(context.AccountIds[dropDownMenuTAccount.SelectedIndex], dateTimePickerTDate.Value, Double.Parse(strToFind), context.ShowAmountsInLocalCurrency, context.TransactionTab.Currency);
                        }
                        catch (FormatException)
                        {
                            prevDate = DateTime.MinValue;
                        }
                    }
                }

                // DateTime.MinValue is the not-found marker from every path above. DontSetFocus
                // stays raised around the message box and the refocusing, so FindLostFocus and
                // FindGotFocus leave the input panel as it is.
                if (prevDate.Equals(DateTime.MinValue))
                {
                    context.DontSetFocus = true;
                    NoTransactionFoundMessageBox.Show();

                    if (restoreFocus)
                    {
                        textBoxFind.Focus();
                    }

                    context.DontSetFocus = false;
                    return;
                }

                dateTimePickerTDate.Value = prevDate;
            }
        }

        /// <summary>
        /// Forward counterpart of FindPrevious, with the same placeholder, parsing and not-found
        /// handling.
        /// </summary>
        public void FindNext()
        {
            if (context.AccountIds.Count > 0)
            {
                DateTime nextDate;

                bool restoreFocus = textBoxFind.Focused;

                string strToFind;

                if (textBoxFind.Text == TEXT_FIND_DESCRIPTION || textBoxFind.Text == TEXT_FIND_AMOUNT)
                {
                    strToFind = "";
                }
                else
                {
                    strToFind = textBoxFind.Text;
                }

                if (strToFind.Trim().Length == 0)
                {
                    nextDate = DateTime.MinValue;
                }
                else
                {
                    if (findToolBox.Type == FindType.Description)
                    {
                        nextDate = TransactionMapper.FindNextDate(context.AccountIds[dropDownMenuTAccount.SelectedIndex], dateTimePickerTDate.Value, strToFind);
                    }
                    else
                    {
                        try
                        {
                            nextDate = TransactionMapper.FindNextDate(context.AccountIds[dropDownMenuTAccount.SelectedIndex], dateTimePickerTDate.Value, Double.Parse(strToFind), context.ShowAmountsInLocalCurrency, context.TransactionTab.Currency);
                        }
                        catch (FormatException)
                        {
                            nextDate = DateTime.MinValue;
                        }
                    }
                }

                if (nextDate.Equals(DateTime.MinValue))
                {
                    context.DontSetFocus = true;
                    NoTransactionFoundMessageBox.Show();

                    if (restoreFocus)
                    {
                        textBoxFind.Focus();
                    }

                    context.DontSetFocus = false;
                    return;
                }

                dateTimePickerTDate.Value = nextDate;
            }
        }

        /// <summary>
        /// Clears a placeholder so the user types into an empty box. The input panel is raised
        /// unless DontSetFocus marks a focus change made by the code.
        /// </summary>
        public void FindGotFocus()
        {
            if (textBoxFind.Text == TEXT_FIND_DESCRIPTION || textBoxFind.Text == TEXT_FIND_AMOUNT)
            {
                textBoxFind.Text = "";
            }

            if (! context.DontSetFocus && ! inputPanel.Enabled)
            {
                inputPanel.Enabled = true;
            }
        }

        /// <summary>
        /// An empty or whitespace-only box gets back the placeholder for the current find type,
        /// which FindPrevious and FindNext then treat as no search. The input panel is lowered
        /// under the same DontSetFocus rule as in FindGotFocus.
        /// </summary>
        public void FindLostFocus()
        {
            if (textBoxFind.Text.Trim().Length == 0)
            {
                if (findToolBox.Type == FindType.Description)
                {
                    textBoxFind.Text = TEXT_FIND_DESCRIPTION;
                }
                else
                {
                    textBoxFind.Text = TEXT_FIND_AMOUNT;
                }
            }

            if (! context.DontSetFocus && inputPanel.Enabled)
            {
                inputPanel.Enabled = false;
            }
        }

        /// <summary>
        /// Swaps one placeholder for the other without reading findToolBox.Type, so it stays in
        /// step only when called once per type change. Text the user typed is left alone.
        /// </summary>
        public void SetFindType()
        {
            if (textBoxFind.Text == TEXT_FIND_DESCRIPTION)
            {
                textBoxFind.Text = TEXT_FIND_AMOUNT;
            }
            else if (textBoxFind.Text == TEXT_FIND_AMOUNT)
            {
                textBoxFind.Text = TEXT_FIND_DESCRIPTION;
            }
        }

        /// <summary>
        /// Each Register method only stores its argument. The order among them does not matter, but
        /// all must run before Init.
        /// </summary>
        public void RegisterFormMoney(Form formMoney)
        {
            this.formMoney = formMoney;
        }

        public void RegisterParentForm(Form parentForm)
        {
            this.parentForm = parentForm;
        }

        public void RegisterTabControlMoney(TabControl tabControlMoney)
        {
            this.tabControlMoney = tabControlMoney;
        }

        public void RegisterListViewAccount(ListView listViewAccount)
        {
            this.listViewAccount = listViewAccount;
        }

        public void RegisterListViewTransaction(ListView listViewTransaction)
        {
            this.listViewTransaction = listViewTransaction;
        }

        public void RegisterMenuItemMainAdd(MenuItem menuItemMainAdd)
        {
            this.menuItemMainAdd = menuItemMainAdd;
        }

        public void RegisterMenuItemContextModify(MenuItem menuItemContextModify)
        {
            this.menuItemContextModify = menuItemContextModify;
        }

        public void RegisterMenuItemContextDelete(MenuItem menuItemContextDelete)
        {
            this.menuItemContextDelete = menuItemContextDelete;
        }

        public void RegisterMenuItemRegistration(MenuItem menuItemRegistration)
        {
            this.menuItemRegistration = menuItemRegistration;
        }

        public void RegisterDropDownMenuTAccount(DropDownMenu dropDownMenuTAccount)
        {
            this.dropDownMenuTAccount = dropDownMenuTAccount;
        }

        public void RegisterLabelReconciledTitle(Label labelReconciledTitle)
        {
            this.labelReconciledTitle = labelReconciledTitle;
        }

        public void RegisterLabelReconciledContent(Label labelReconciledContent)
        {
            this.labelReconciledContent = labelReconciledContent;
        }

        public void RegisterLabelWorthTitle(Label labelWorthTitle)
        {
            this.labelWorthTitle = labelWorthTitle;
        }

        public void RegisterLabelWorthContent(Label labelWorthContent)
        {
            this.labelWorthContent = labelWorthContent;
        }

        public void RegisterDateTimePickerTDate(DateTimePicker dateTimePickerTDate)
        {
            this.dateTimePickerTDate = dateTimePickerTDate;
        }

        /// <summary>
        /// The input panel drives the layout in Activate and GotFocus, and is raised and lowered by
        /// the find box methods, Close and Quit.
        /// </summary>
        public void RegisterInputPanel(InputPanel inputPanel)
        {
            this.inputPanel = inputPanel;
        }

        public void RegisterMenuItemQuitMPE(MenuItem menuItemQuitMPE)
        {
            this.menuItemQuitMPE = menuItemQuitMPE;
        }

        public void RegisterDropDownMenuProfile(DropDownMenu dropDownMenuProfile)
        {
            this.dropDownMenuProfile = dropDownMenuProfile;
        }

        public void RegisterDropDownMenuSAccount(DropDownMenu dropDownMenuSAccount)
        {
            this.dropDownMenuSAccount = dropDownMenuSAccount;
        }

        public void RegisterListViewScheduled(ListView listViewScheduled)
        {
            this.listViewScheduled = listViewScheduled;
        }

        /// <summary>
        /// Both image lists are cleared and refilled together by LoadAccounts, so an account's
        /// ImageIndex is valid in either.
        /// </summary>
        public void RegisterImageListAccountSmall(ImageList imageListAccountSmall)
        {
            this.imageListAccountSmall = imageListAccountSmall;
        }

        public void RegisterImageListAccountLarge(ImageList imageListAccountLarge)
        {
            this.imageListAccountLarge = imageListAccountLarge;
        }

        public void RegisterDropDownMenuShow(DropDownMenu dropDownMenuShow)
        {
            this.dropDownMenuShow = dropDownMenuShow;
        }

        public void RegisterLabelProfileWorthTitle(Label labelProfileWorthTitle)
        {
            this.labelProfileWorthTitle = labelProfileWorthTitle;
        }

        public void RegisterLabelProfileWorthContent(Label labelProfileWorthContent)
        {
            this.labelProfileWorthContent = labelProfileWorthContent;
        }

        public void RegisterPanelTransaction(Panel panelTransaction)
        {
            this.panelTransaction = panelTransaction;
        }

        public void RegisterImageButtonFindPrevious(ImageButton imageButtonFindPrevious)
        {
            this.imageButtonFindPrevious = imageButtonFindPrevious;
        }

        public void RegisterImageButtonFindNext(ImageButton imageButtonFindNext)
        {
            this.imageButtonFindNext = imageButtonFindNext;
        }

        public void RegisterTextBoxFind(TextBox textBoxFind)
        {
            this.textBoxFind = textBoxFind;
        }

        public void RegisterFindToolBox(FindToolBox findToolBox)
        {
            this.findToolBox = findToolBox;
        }

        public void RegisterTabPageAccounts(TabPage tabPageAccounts)
        {
            this.tabPageAccounts = tabPageAccounts;
        }

        public void RegisterTabPageTransactions(TabPage tabPageTransactions)
        {
            this.tabPageTransactions = tabPageTransactions;
        }

        public void RegisterTabPageScheduled(TabPage tabPageScheduled)
        {
            this.tabPageScheduled = tabPageScheduled;
        }

        public void RegisterPanelAccount(Panel panelAccount)
        {
            this.panelAccount = panelAccount;
        }

        public void RegisterPanelScheduled(Panel panelScheduled)
        {
            this.panelScheduled = panelScheduled;
        }

        public void RegisterImageButtonGotoToday(ImageButton imageButtonGotoToday)
        {
            this.imageButtonGotoToday = imageButtonGotoToday;
        }

        public void RegisterImageButtonPrevious(ImageButton imageButtonPrevious)
        {
            this.imageButtonPrevious = imageButtonPrevious;
        }

        public void RegisterImageButtonNext(ImageButton imageButtonNext)
        {
            this.imageButtonNext = imageButtonNext;
        }

        public void RegisterImageButtonQuickPrevious(ImageButton imageButtonQuickPrevious)
        {
            this.imageButtonQuickPrevious = imageButtonQuickPrevious;
        }

        public void RegisterImageButtonQuickNext(ImageButton imageButtonQuickNext)
        {
            this.imageButtonQuickNext = imageButtonQuickNext;
        }

        public void RegisterImageButtonFind(ImageButton imageButtonFind)
        {
            this.imageButtonFind = imageButtonFind;
        }

        public void RegisterColumnHeaderADescription(ColumnHeader columnHeaderADescription)
        {
            this.columnHeaderADescription = columnHeaderADescription;
        }

        public void RegisterColumnHeaderAWorthBalance(ColumnHeader columnHeaderAWorthBalance)
        {
            this.columnHeaderAWorthBalance = columnHeaderAWorthBalance;
        }

        public void RegisterColumnHeaderACurrency(ColumnHeader columnHeaderACurrency)
        {
            this.columnHeaderACurrency = columnHeaderACurrency;
        }

        public void RegisterColumnHeaderBCategory(ColumnHeader columnHeaderBCategory)
        {
            this.columnHeaderBCategory = columnHeaderBCategory;
        }

        public void RegisterColumnHeaderBDescription(ColumnHeader columnHeaderBDescription)
        {
            this.columnHeaderBDescription = columnHeaderBDescription;
        }

        public void RegisterColumnHeaderBReconciled(ColumnHeader columnHeaderBReconciled)
        {
            this.columnHeaderBReconciled = columnHeaderBReconciled;
        }

        public void RegisterColumnHeaderBAmount(ColumnHeader columnHeaderBAmount)
        {
            this.columnHeaderBAmount = columnHeaderBAmount;
        }

        public void RegisterColumnHeaderSDate(ColumnHeader columnHeaderSDate)
        {
            this.columnHeaderSDate = columnHeaderSDate;
        }

        public void RegisterColumnHeaderSDescription(ColumnHeader columnHeaderSDescription)
        {
            this.columnHeaderSDescription = columnHeaderSDescription;
        }

        public void RegisterColumnHeaderSAmount(ColumnHeader columnHeaderSAmount)
        {
            this.columnHeaderSAmount = columnHeaderSAmount;
        }

        public void RegisterPanelMoney(Panel panelMoney)
        {
            this.panelMoney = panelMoney;
        }

        public void RegisterPanelAccountsInfo(Panel panelAccountsInfo)
        {
            this.panelAccountsInfo = panelAccountsInfo;
        }

        public void RegisterPanelTransactionsInfo(Panel panelTransactionsInfo)
        {
            this.panelTransactionsInfo = panelTransactionsInfo;
        }

        /// <summary>
        /// The reconciled item registered here is added to and removed from the context menu by
        /// SwitchTab rather than staying in it.
        /// </summary>
        public void RegisterMenuItemContextReconciled(MenuItem menuItemContextReconciled)
        {
            this.menuItemContextReconciled = menuItemContextReconciled;
        }

        public void RegisterContextMenu(ContextMenu contextMenu)
        {
            this.contextMenu = contextMenu;
        }

        /// <summary>
        /// Rebuilds the profile dropdown and ProfileIds together in row order, so dropdown index i
        /// names the profile ProfileIds[i]. The selected index is that of the row whose id equals
        /// id, or 0 when none does. For rows with ids 7, 3 and 9, an id of 9 selects index 2 and -1
        /// selects index 0.
        /// </summary>
        private void LoadProfiles(int id)
        {
            DataTable dataTable;
            int      newIndex = 0;

            dropDownMenuProfile.ClearItems();
            context.ProfileIds.Clear();

            dataTable = ProfileMapper.LoadSelectorList().Tables[0];

            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                dropDownMenuProfile.AddItem((string) dataTable.Rows[i]["Name"]);

                int profileId = (int) dataTable.Rows[i]["Id"];

                context.ProfileIds.Add(profileId);

                if (profileId == id)
                {
                    newIndex = i;
                }
            }

            // With no profiles, all account state is cleared and the dropdown gets no new
            // selection, so methods that read ProfileIds at the dropdown index first check its
            // count.
            if (dataTable.Rows.Count == 0)
            {
                this.ResetAccountContext();

                return;
            }

            dropDownMenuProfile.SelectedIndex = newIndex;
        }

        /// <summary>
        /// Works in two modes. A full load clears all account-derived state and the icon lists,
        /// then adds, for each row, a list item, an item in both account dropdowns and its id in
        /// AccountIds, all in the same order, so one index names the same account everywhere. With
        /// refreshLabelOnly, the existing list items are assumed to match the rows one for one, and
        /// only their balance texts and the cached transaction-tab balances change; id is not used
        /// in this mode.
        /// </summary>
        private void LoadAccounts(int id, bool refreshLabelOnly)
        {
            DataTable     dataTable;
            ListViewItem  account;
            string        currencyCode;
            Hashtable     iconIds;
            double        amount;
            double        profileAmount = 0;
            int           iconId;
            int           newIndex = 0;

            // Nothing happens without profiles, since the query needs the selected profile's id.
            if (context.ProfileIds.Count > 0)
            {
                iconIds = new Hashtable();

                if (! refreshLabelOnly)
                {
                    this.ResetAccountContext();

                    imageListAccountSmall.Images.Clear();
                    imageListAccountLarge.Images.Clear();
                }

                dataTable = AccountMapper.LoadViewList(context.ProfileIds[dropDownMenuProfile.SelectedIndex]).Tables[0];

                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    amount = (double) dataTable.Rows[i]["WorthBalance"];
                    // The profile total converts each balance by its currency rate and rounds it
                    // to the culture's currency decimal digits before adding. Balances of 100 at
                    // rate 1 and 50 at rate 1.5 give 100 plus 33.33, a total of 133.33 with two
                    // digits.
                    profileAmount = profileAmount + Math.Round(amount / (double) dataTable.Rows[i]["CurrencyRate"], CultureInfoSingleton.Current.NumberFormat.CurrencyDecimalDigits);

                    if (refreshLabelOnly)
                    {
                        if (context.ShowAmountsInLocalCurrency)
                        {
                            listViewAccount.Items[i].SubItems[1].Text = Formator.Format(amount / (double) dataTable.Rows[i]["CurrencyRate"]);
                        }
                        else
                        {
                            listViewAccount.Items[i].SubItems[1].Text = Formator.Format(amount);
                        }

                        // Keeps the cached transaction-tab account's balances current, so
                        // UpdateTransactionView can redraw its labels without reloading the
                        // account.
                        if (context.TransactionTab.Account != null && (int) dataTable.Rows[i]["Id"] == context.TransactionTab.Account.Id)
                        {
                            context.TransactionTab.Account.ReconciledBalance = (double) dataTable.Rows[i]["ReconciledBalance"];
                            context.TransactionTab.Account.WorthBalance      = amount;
                        }
                    }
                    else
                    {
                        account = new ListViewItem((string) dataTable.Rows[i]["Name"]);

                        if (context.ShowAmountsInLocalCurrency)
                        {
                            account.SubItems.Add(Formator.Format(amount / (double) dataTable.Rows[i]["CurrencyRate"]));
                            // In local-currency mode the code column shows the local code for
                            // every account; otherwise each row shows its own code.
                            currencyCode = context.LocalCurrency.Code;
                        }
                        else
                        {
                            account.SubItems.Add(Formator.Format(amount));
                            currencyCode = (string) dataTable.Rows[i]["CurrencyCode"];
                        }

                        account.SubItems.Add(currencyCode);

                        iconId = (int) dataTable.Rows[i]["IconId"];

                        // iconIds maps an icon id to its image index, so each distinct icon bitmap
                        // is loaded only once per call, into both image lists at the same
                        // position. Icon ids 4, 2 and 4 give images for 4 and 2, and image indexes
                        // 0, 1 and 0.
                        if (iconIds.ContainsKey(iconId))
                        {
                            account.ImageIndex = (int) iconIds[iconId];
                        }
                        else
                        {
                            // The bitmap is read from an embedded resource named after the icon
                            // id. The same resource is opened once per list, which keeps both
                            // lists aligned.
                            imageListAccountSmall.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.Money.Icons." + iconId + ".bmp")));
                            imageListAccountLarge.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.Money.Icons." + iconId + ".bmp")));
                            iconIds.Add(iconId, imageListAccountSmall.Images.Count - 1);
                            account.ImageIndex = imageListAccountSmall.Images.Count - 1;
                        }

                        listViewAccount.Items.Add(account);

                        // The dropdown label gets an " in " suffix with the code whenever the
                        // shown code differs from the local one. In local-currency mode the codes
                        // are equal, so no suffix appears.
                        if (currencyCode == context.LocalCurrency.Code)
                        {
                            dropDownMenuTAccount.AddItem((string) dataTable.Rows[i]["Name"]);
                            dropDownMenuSAccount.AddItem((string) dataTable.Rows[i]["Name"]);
                        }
                        else
                        {
                            dropDownMenuTAccount.AddItem((string) dataTable.Rows[i]["Name"] + " in " + currencyCode);
                            dropDownMenuSAccount.AddItem((string) dataTable.Rows[i]["Name"] + " in " + currencyCode);
                        }

                        int accountId = (int) dataTable.Rows[i]["Id"];

                        context.AccountIds.Add(accountId);

                        // The matching account is selected in the list, and its index is kept for
                        // the dropdowns; with no match the index stays 0.
                        if (accountId == id)
                        {
                            newIndex = i;
                            listViewAccount.Items[i].Selected = true;
                        }
                    }
                }

                // A dropdown is set only on the transactions or scheduled tab; on the accounts tab
                // the refilled dropdowns are not touched. The profile total is written only when
                // rows exist. Without rows, a full load has already set it to 0 through
                // ResetAccountContext.
                if (dataTable.Rows.Count > 0)
                {
                    if (! refreshLabelOnly)
                    {
                        if (tabControlMoney.SelectedIndex == 1)
                        {
                            dropDownMenuTAccount.SelectedIndex = newIndex;
                        }
                        else if (tabControlMoney.SelectedIndex == 2)
                        {
                            dropDownMenuSAccount.SelectedIndex = newIndex;
                        }
                    }

                    this.SetProfileAmount(profileAmount);
                }
            }
        }

        /// <summary>
        /// Rebuilds the transactions list for the account of the transactions dropdown and the
        /// picked date. A TransactionInfo is added for each row in the same order, so list index i
        /// maps to Transactions[i], and the row with the given id is selected.
        /// </summary>
        private void LoadTransactions(int id)
        {
            if (context.AccountIds.Count > 0)
            {
                listViewTransaction.Items.Clear();
                context.TransactionTab.Transactions.Clear();

                DataTable dataTable = TransactionMapper.LoadTransactionViewList(context.AccountIds[dropDownMenuTAccount.SelectedIndex], dateTimePickerTDate.Value).Tables[0];

                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    // ToString turns a database null category into an empty string instead of
                    // failing a cast.
                    ListViewItem transaction = new ListViewItem(dataTable.Rows[i]["CategoryName"].ToString());
                    transaction.SubItems.Add(dataTable.Rows[i]["Description"].ToString());

                    // The third column shows an asterisk for rows not yet reconciled and is empty
                    // for reconciled ones.
                    if ((bool) dataTable.Rows[i]["Reconciled"])
                    {
                        transaction.SubItems.Add("");
                    }
                    else
                    {
                        transaction.SubItems.Add("*");
                    }

                    double amount;

                    // In local-currency mode each amount is divided by the rate of the tab's
                    // cached currency, which is the account's currency: 30 at rate 1.5 shows as
                    // 20.
                    if (context.ShowAmountsInLocalCurrency)
                    {
                        amount = (double) dataTable.Rows[i]["Amount"] / context.TransactionTab.Currency.Rate;
                    }
                    else
                    {
                        amount = (double) dataTable.Rows[i]["Amount"];
                    }

                    // A debit gets a leading minus only when it is non-zero, so a zero debit shows
                    // without a sign, while a debit of 25 reads as a minus sign followed by the
                    // formatted 25.
                    if ((int) dataTable.Rows[i]["ActionId"] == (int) Action.Debit && amount != 0)
                    {
                        transaction.SubItems.Add("-" + Formator.Format(amount));
                    }
                    else
                    {
                        transaction.SubItems.Add(Formator.Format(amount));
                    }

                    listViewTransaction.Items.Add(transaction);

                    TransactionInfo info = new TransactionInfo();

                    info.Id           = (int) dataTable.Rows[i]["Id"];
                    info.CategoryType = (CategoryType) dataTable.Rows[i]["CategoryTypeId"];
                    info.Reconciled   = (bool) dataTable.Rows[i]["Reconciled"];

                    context.TransactionTab.Transactions.Add(info);

                    if (info.Id == id)
                    {
                        listViewTransaction.Items[i].Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme for the scheduled list and the scheduled dropdown's account, without a date
        /// filter or a reconciled column. The first column is the transaction date in the current
        /// culture's short format, and the local-currency division uses the scheduled tab's
        /// currency.
        /// </summary>
        private void LoadScheduledTransactions(int id)
        {
            if (context.AccountIds.Count > 0)
            {
                listViewScheduled.Items.Clear();
                context.ScheduledTransactionTab.Transactions.Clear();

                DataTable dataTable = TransactionMapper.LoadScheduledViewList(context.AccountIds[dropDownMenuSAccount.SelectedIndex]).Tables[0];

                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    ListViewItem transaction = new ListViewItem(((System.DateTime) dataTable.Rows[i]["TransactionDate"]).ToShortDateString());
                    transaction.SubItems.Add((string) dataTable.Rows[i]["Description"]);

                    double amount;

                    if (context.ShowAmountsInLocalCurrency)
                    {
                        amount = (double) dataTable.Rows[i]["Amount"] / context.ScheduledTransactionTab.Currency.Rate;
                    }
                    else
                    {
                        amount = (double) dataTable.Rows[i]["Amount"];
                    }

                    if ((int) dataTable.Rows[i]["ActionId"] == (int) Action.Debit && amount != 0)
                    {
                        transaction.SubItems.Add("-" + Formator.Format(amount));
                    }
                    else
                    {
                        transaction.SubItems.Add(Formator.Format(amount));
                    }

                    listViewScheduled.Items.Add(transaction);

                    TransactionInfo info = new TransactionInfo();

                    info.Id = (int) dataTable.Rows[i]["Id"];
                    info.CategoryType = (CategoryType) dataTable.Rows[i]["CategoryTypeId"];
                    info.Reconciled = (bool) dataTable.Rows[i]["Reconciled"];

                    context.ScheduledTransactionTab.Transactions.Add(info);

                    if (info.Id == id)
                    {
                        listViewScheduled.Items[i].Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Adding an account needs a profile, while adding a transaction on either transaction tab
        /// needs at least one account in the list.
        /// </summary>
        private void EnableButtonAdd()
        {
            if (tabControlMoney.SelectedIndex == 0)
            {
                if (context.ProfileIds.Count == 0)
                {
                    menuItemMainAdd.Enabled = false;
                }
                else
                {
                    menuItemMainAdd.Enabled = true;
                }
            }
            else if (tabControlMoney.SelectedIndex == 1 || tabControlMoney.SelectedIndex == 2)
            {
                if (listViewAccount.Items.Count == 0)
                {
                    menuItemMainAdd.Enabled = false;
                }
                else
                {
                    menuItemMainAdd.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Refreshes the transactions tab after data has changed. A label-only LoadAccounts updates
        /// the balance column and the cached account's balances, the labels are recomputed from
        /// them as in SetAccountInTransactionView, and the list is rebuilt with transactionId
        /// reselected. It dereferences TransactionTab.Account, so an account must already be chosen
        /// on that tab.
        /// </summary>
        private void UpdateTransactionView(int transactionId)
        {
            this.LoadAccounts(context.TransactionTab.Account.Id, true);

            if (context.ShowAmountsInLocalCurrency)
            {
                labelReconciledContent.Text = Formator.Format(context.TransactionTab.Account.ReconciledBalance / context.TransactionTab.Currency.Rate);
                labelWorthContent.Text      = Formator.Format(context.TransactionTab.Account.WorthBalance / context.TransactionTab.Currency.Rate);
            }
            else
            {
                labelReconciledContent.Text = Formator.Format(context.TransactionTab.Account.ReconciledBalance);
                labelWorthContent.Text      = Formator.Format(context.TransactionTab.Account.WorthBalance);
            }

            this.LoadTransactions(transactionId);
        }

        /// <summary>
        /// Scheduled counterpart of UpdateTransactionView; the scheduled tab has no balance labels
        /// to redraw.
        /// </summary>
        private void UpdateScheduledTransactionView(int transactionId)
        {
            this.LoadAccounts(context.ScheduledTransactionTab.Account.Id, true);
            this.LoadScheduledTransactions(transactionId);
        }

        /// <summary>
        /// The total passed in is already in local currency. Its code is appended only when a local
        /// currency exists and amounts are shown in account currencies; otherwise the bare number
        /// is shown. ResetAccountContext and the currency callbacks pass 0.
        /// </summary>
        private void SetProfileAmount(double amount)
        {
            if (context.LocalCurrency == null || context.ShowAmountsInLocalCurrency)
            {
                labelProfileWorthContent.Text = Formator.Format(amount);
            }
            else
            {
                labelProfileWorthContent.Text = Formator.Format(amount) + " " + context.LocalCurrency.Code;
            }
        }

        /// <summary>
        /// Clears everything derived from the current profile's accounts: the id list, both tabs'
        /// account, currency and rows, both dropdowns, all three lists, and the balance labels,
        /// which then show a formatted 0. The profile list and ProfileIds are left alone.
        /// </summary>
        private void ResetAccountContext()
        {
            context.AccountIds.Clear();
            context.TransactionTab.Account          = null;
            context.TransactionTab.Currency         = null;
            context.TransactionTab.Transactions.Clear();
            context.ScheduledTransactionTab.Account = null;
            context.ScheduledTransactionTab.Currency = null;
            context.ScheduledTransactionTab.Transactions.Clear();
            this.SetProfileAmount(0);

            dropDownMenuTAccount.ClearItems();
            listViewTransaction.Items.Clear();
            labelReconciledContent.Text = Formator.Format(0);
            labelWorthContent.Text = Formator.Format(0);

            dropDownMenuSAccount.ClearItems();
            listViewScheduled.Items.Clear();

            listViewAccount.Items.Clear();
        }

        /// <summary>
        /// State shared by all mediator methods. The id lists mirror dropdown and list positions.
        /// The Dont flags are raised by the code around its own selection, date or focus changes,
        /// and are read by SetProfile, SetDate, the two SetAccount methods and the find focus
        /// methods to skip their usual work.
        /// </summary>
        private class MoneyContext
        {
            /// <summary>
            /// Position i matches dropDownMenuProfile item i.
            /// </summary>
            private IntList              profileIds;
            /// <summary>
            /// Position i matches listViewAccount item i and item i of both account dropdowns.
            /// </summary>
            private IntList              accountIds;
            /// <summary>
            /// transactionTab serves the transactions tab and scheduledTransactionTab the scheduled
            /// tab; each keeps its own account, currency and rows.
            /// </summary>
            private TransactionTabContext transactionTab;
            private TransactionTabContext scheduledTransactionTab;
            /// <summary>
            /// May be null when no local currency exists. It is set in Init, after a database
            /// reset, and by the currency callbacks.
            /// </summary>
            private Currency              localCurrency;
            private bool                  showAmountsInLocalCurrency;
            private bool                  allowCrossProfileTransfers;

            private bool dontSetDate;
            private bool dontSetFocus;
            private bool dontSetProfile;
            private bool dontSetAccount;

            /// <summary>
            /// showFind is toggled by ShowFind and read by GotFocus. previousTab is the tab
            /// SwitchTab last left. currentScreen stays null until the first Activate.
            /// </summary>
            private bool   showFind;
            private int    previousTab;
            private Screen currentScreen;

            public MoneyContext()
            {
                profileIds           = new IntList();
                accountIds           = new IntList();
                transactionTab       = new TransactionTabContext();
                scheduledTransactionTab = new TransactionTabContext();
            }

            public IntList ProfileIds
            {
                get
                {
                    return profileIds;
                }
            }

            public IntList AccountIds
            {
                get
                {
                    return accountIds;
                }
            }

            public Currency LocalCurrency
            {
                get
                {
                    return localCurrency;
                }
                set
                {
                    localCurrency = value;
                }
            }

            public bool ShowAmountsInLocalCurrency
            {
                get
                {
                    return showAmountsInLocalCurrency;
                }
                set
                {
                    showAmountsInLocalCurrency = value;
                }
            }

            public bool AllowCrossProfileTransfers
            {
                get
                {
                    return allowCrossProfileTransfers;
                }
                set
                {
                    allowCrossProfileTransfers = value;
                }
            }

            public TransactionTabContext TransactionTab
            {
                get
                {
                    return transactionTab;
                }
            }

            public TransactionTabContext ScheduledTransactionTab
            {
                get
                {
                    return scheduledTransactionTab;
                }
            }

            public bool DontSetDate
            {
                get
                {
                    return dontSetDate;
                }
                set
                {
                    dontSetDate = value;
                }
            }

            public bool DontSetFocus
            {
                get
                {
                    return dontSetFocus;
                }
                set
                {
                    dontSetFocus = value;
                }
            }

            public bool DontSetProfile
            {
                get
                {
                    return dontSetProfile;
                }
                set
                {
                    dontSetProfile = value;
                }
            }

            public bool DontSetAccount
            {
                get
                {
                    return dontSetAccount;
                }
                set
                {
                    dontSetAccount = value;
                }
            }

            public bool ShowFind
            {
                get
                {
                    return showFind;
                }
                set
                {
                    showFind = value;
                }
            }

            public int PreviousTab
            {
                get
                {
                    return previousTab;
                }
                set
                {
                    previousTab = value;
                }
            }

            public Screen CurrentScreen
            {
                get
                {
                    return currentScreen;
                }
                set
                {
                    currentScreen = value;
                }
            }
        }

        /// <summary>
        /// Per-tab selection: the account loaded for the tab's dropdown, its currency cached for
        /// rate divisions, and one TransactionInfo per list row, in list order.
        /// </summary>
        private class TransactionTabContext
        {
            private Account            account;
            private Currency           currency;
            private TransactionInfoList transactions;

            public TransactionTabContext()
            {
                transactions = new TransactionInfoList();
            }

            public Account Account
            {
                get
                {
                    return account;
                }
                set
                {
                    account = value;
                }
            }

            public Currency Currency
            {
                get
                {
                    return currency;
                }
                set
                {
                    currency = value;
                }
            }

            public TransactionInfoList Transactions
            {
                get
                {
                    return transactions;
                }
            }
        }

        /// <summary>
        /// A typed list over CollectionBase. Clear and Count are inherited, and the indexer casts
        /// entries back to TransactionInfo.
        /// </summary>
        private class TransactionInfoList : CollectionBase
        {
            public void Add(TransactionInfo transaction)
            {
                InnerList.Add(transaction);
            }

            public TransactionInfo this[int index]
            {
                get
                {
                    return (TransactionInfo) InnerList[index];
                }
                set
                {
                    InnerList[index] = value;
                }
            }
        }

        /// <summary>
        /// What each list row needs after the list is built: Id for Modify, Delete and reselection,
        /// CategoryType for TransactionMapper.Delete, and Reconciled for the context menu check
        /// mark.
        /// </summary>
        private class TransactionInfo
        {
            private int          id;
            private CategoryType categoryType;
            private bool         reconciled;

            public TransactionInfo()
            {
            }

            public int Id
            {
                get
                {
                    return id;
                }
                set
                {
                    id = value;
                }
            }

            public CategoryType CategoryType
            {
                get
                {
                    return categoryType;
                }
                set
                {
                    categoryType = value;
                }
            }

            public bool Reconciled
            {
                get
                {
                    return reconciled;
                }
                set
                {
                    reconciled = value;
                }
            }
        }
    }
}
