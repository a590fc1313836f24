/*
 * Runs the filter screen for the net worth, profit and loss and transactions money reports. The
 * form's controls are handed in one by one through the Register methods, and all of them must be
 * registered before Init or Activate runs, because both use the controls directly. Init restores
 * the last filter choices from saved parameters whose keys take the form
 * "MONEY_<report>_REPORT_<field>", and fills the profile, account and category combo boxes
 * together with matching id lists. ShowReport gets the date bounds from RangeMediator, saves the
 * current choices back under the same keys, and builds the chosen HTML report. It then shows the
 * report in a ReportForm dialog. SetRange and SetProfile keep the layout and the account list in
 * step as the user changes the range or the profile.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Microsoft.WindowsCE.Forms;
using System.Drawing;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using System.ComponentModel;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.Money
{
    public class ReportFiltersMediator
    {
        private Form formReportFilters;
        private Form parentForm;
        private ComboBox comboBoxRange;
        private DateTimePicker dateTimePickerFromDate;
        private DateTimePicker dateTimePickerToDate;
        private Label labelFromDate;
        private Label labelToDate;
        private InputPanel inputPanel;
        private ComboBox comboBoxProfile;
        private ComboBox comboBoxAccount;
        private ComboBox comboBoxTransactionsCategory;
        private ComboBox comboBoxTransactionsAction;
        private Panel panelTransactions;
        private CheckBox checkBoxPALIdentCategories;
        private Panel panelPAL;
        private Label labelRange;
        private Label labelProfile;
        private Label labelAccount;
        private Label labelTransactionsCategory;
        private Label labelTransactionsAction;
        private CancelButton cancelButton;
        private Panel panelReportFilters;
        private Label labelTransactionsState;
        private ComboBox comboBoxTransactionsState;
        /// <summary>
        /// Set only by Quit; once it is true, ShowReport builds nothing and leaves the event
        /// uncancelled.
        /// </summary>
        private bool dontGenerate = false;
        /// <summary>
        /// Set when ShowReport starts and cleared only when no report form is produced or an
        /// exception escapes; while it is true, further ShowReport calls just cancel their event.
        /// </summary>
        private bool generating = false;
        /// <summary>
        /// While true, SetProfile does nothing; Init sets it around LoadProfiles, so accounts are
        /// loaded once afterwards with the saved account id instead of being reset to -1.
        /// </summary>
        private bool dontSetProfile = false;
        /// <summary>
        /// Matches comboBoxProfile item for item: entry i is the id of combo item i, and entry 0 is
        /// -1 for "All"; accountIds and categoryIds follow the same rule for their combo boxes.
        /// </summary>
        private System.Collections.ArrayList profileIds;
        private System.Collections.ArrayList accountIds;
        private System.Collections.ArrayList categoryIds;
        private MoneyReport report;
        private string reportName;
        private RangeMediator rangeMediator;
        /// <summary>
        /// Screen whose layout Activate last applied; null until the first call, which forces a
        /// full layout.
        /// </summary>
        private Screen currentScreen;
        public ReportFiltersMediator()
        {
            this.profileIds = new System.Collections.ArrayList();
            this.accountIds = new System.Collections.ArrayList();
            this.categoryIds = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Must be called once, after every Register call, with the report to configure; a missing
        /// parameter falls back to a default, while a saved value that cannot be parsed or is out
        /// of range throws.
        /// </summary>
        public void Init(MoneyReport report)
        {
            // Lays out the controls for the current screen before they are filled and shown.
            this.Activate();

            // The wait cursor is reset in the finally block, so it is restored even when loading
            // throws.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                this.report = report;
                ParamList paramList = ParameterManager.GetParamList();
                Param param;
                if (report == MoneyReport.NetWorth)
                {
                    // reportName is the middle of every parameter key, e.g.
                    // "MONEY_NET_WORTH_REPORT_RANGE" for the net worth range.
                    this.reportName = "NET_WORTH";
                }
                else if (report == MoneyReport.ProfitAndLoss)
                {
                    this.reportName = "PROFIT_AND_LOSS";
                    param = paramList.Find("MONEY_" + this.reportName + "_REPORT_IDENT_CATEGORIES");
                    if (param == null)
                    {
                        // With no saved value, the profit and loss option starts checked.
                        this.checkBoxPALIdentCategories.Checked = true;
                    }
                    else
                    {
                        // The value was saved with bool.ToString ("True" or "False"), which
                        // Boolean.Parse reads back.
                        this.checkBoxPALIdentCategories.Checked = Boolean.Parse(param.Value);
                    }
                    this.panelPAL.Visible = true;
                }
                else if (report == MoneyReport.Transactions)
                {
                    this.reportName = "TRANSACTIONS";
                    param = paramList.Find("MONEY_" + this.reportName + "_REPORT_CATEGORY_ID");
                    if (param == null)
                    {
                        // Passing -1 leaves the selection on "All", since LoadCategories keeps
                        // index 0 when no row id matches.
                        this.LoadCategories(-1);
                    }
                    else
                    {
                        this.LoadCategories(Int32.Parse(param.Value));
                    }
                    // The item positions are cast straight to Action in ShowReport, so this order
                    // must match that enum's values: 0 All, 1 Debit, 2 Credit.
                    this.comboBoxTransactionsAction.Items.Add("All");
                    this.comboBoxTransactionsAction.Items.Add("Debit");
                    this.comboBoxTransactionsAction.Items.Add("Credit");
                    param = paramList.Find("MONEY_" + this.reportName + "_REPORT_ACTION_ID");
                    if (param == null)
                    {
                        this.comboBoxTransactionsAction.SelectedIndex = 0;
                    }
                    else
                    {
                        // The saved value is the index stored by ShowReport; an index outside 0..2
                        // makes the SelectedIndex setter throw.
                        this.comboBoxTransactionsAction.SelectedIndex = Int32.Parse(param.Value);
                    }
                    // As with the action list, these positions are cast straight to
                    // TransactionState in ShowReport, so their order must match that enum.
                    this.comboBoxTransactionsState.Items.Add("All");
                    this.comboBoxTransactionsState.Items.Add("Reconciled");
                    this.comboBoxTransactionsState.Items.Add("Not reconciled");
                    param = paramList.Find("MONEY_" + this.reportName + "_REPORT_STATE_ID");
                    if (param == null)
                    {
                        this.comboBoxTransactionsState.SelectedIndex = 0;
                    }
                    else
                    {
                        this.comboBoxTransactionsState.SelectedIndex = Int32.Parse(param.Value);
                    }
                    this.panelTransactions.Visible = true;
                }

                // RangeMediator
                this.rangeMediator = new RangeMediator();
                // The range controls are registered before rangeMediator.Init, which presumably
                // uses them, and a range is selected only after that.
                this.rangeMediator.RegisterComboBoxRange(this.comboBoxRange);
                this.rangeMediator.RegisterLabelFrom(this.labelFromDate);
                this.rangeMediator.RegisterDateTimePickerFrom(this.dateTimePickerFromDate);
                this.rangeMediator.RegisterLabelTo(this.labelToDate);
                this.rangeMediator.RegisterDateTimePickerTo(this.dateTimePickerToDate);
                this.rangeMediator.Init();
                param = paramList.Find("MONEY_" + this.reportName + "_REPORT_RANGE");
                if (param == null)
                {
                    this.rangeMediator.SelectDefault();
                }
                else
                {
                    // The saved value is the comboBoxRange index that ShowReport stored, cast back
                    // to Range.
                    this.rangeMediator.Select((Range)Int32.Parse(param.Value));
                }

                // FromDate
                if (this.comboBoxRange.SelectedIndex == (int)Range.Custom)
                {
                    // Only Custom restores both dates; the values are tick counts saved by
                    // ShowReport and read back through DateTime(long).
                    param = paramList.Find("MONEY_" + this.reportName + "_REPORT_FROM");
                    if (param != null)
                    {
                        this.dateTimePickerFromDate.Value = new DateTime(Int64.Parse(param.Value));
                    }
                    param = paramList.Find("MONEY_" + this.reportName + "_REPORT_TO");
                    if (param != null)
                    {
                        this.dateTimePickerToDate.Value = new DateTime(Int64.Parse(param.Value));
                    }
                }
                else if (this.comboBoxRange.SelectedIndex == (int)Range.Until)
                {
                    // In Until mode only the first date row is left above the filter panel
                    // (SetRange puts the panel at 90), so the saved end date is loaded into the
                    // from picker.
                    param = paramList.Find("MONEY_" + this.reportName + "_REPORT_TO");
                    if (param != null)
                    {
                        this.dateTimePickerFromDate.Value = new DateTime(Int64.Parse(param.Value));
                    }
                }

                // Profiles
                this.dontSetProfile = true;
                // dontSetProfile is already true at this point, so any SetProfile call made while
                // the profile combo is filled is ignored.
                param = paramList.Find("MONEY_" + this.reportName + "_REPORT_PROFILE_ID");
                if (param == null)
                {
                    this.LoadProfiles(-1);
                }
                else
                {
                    this.LoadProfiles(Int32.Parse(param.Value));
                }
                this.dontSetProfile = false;

                // Accounts
                param = paramList.Find("MONEY_" + this.reportName + "_REPORT_ACCOUNT_ID");
                // Accounts depend on the selected profile; when "All" is selected, -1 is passed to
                // AccountMapper as the profile id.
                if (param == null)
                {
                    this.LoadAccounts((int)this.profileIds[this.comboBoxProfile.SelectedIndex], -1);
                }
                else
                {
                    this.LoadAccounts((int)this.profileIds[this.comboBoxProfile.SelectedIndex], Int32.Parse(param.Value));
                }
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Builds and shows the report for the current filters. Setting e.Cancel tells the caller
        /// that no report was shown, either because one is already being built or because the
        /// transactions report returned null.
        /// </summary>
        public void ShowReport(CancelEventArgs e)
        {
            DateTime from;
            DateTime to;
            string period;
            Form formReport = null;
            if (!this.dontGenerate && !this.generating)
            {
                this.generating = true;
                try
                {
                    // Hides the soft input panel before the long-running build.
                    if (this.inputPanel.Enabled)
                    {
                        this.inputPanel.Enabled = false;
                    }

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    try
                    {

                        // Bounds
                        this.rangeMediator.Compute(out from, out to, out period);

                        // Parameters
                        ParameterManager.Save(new Param("MONEY_" + this.reportName + "_REPORT_RANGE",
                            this.comboBoxRange.SelectedIndex.ToString()));
                        // From and to are saved in every range mode, but Init reads them back only
                        // for Custom and Until.
                        ParameterManager.Save(new Param("MONEY_" + this.reportName + "_REPORT_FROM",
                            from.Ticks.ToString()));
                        ParameterManager.Save(new Param("MONEY_" + this.reportName + "_REPORT_TO",
                            to.Ticks.ToString()));
                        // Combo indexes are turned into ids through the matching lists, so those
                        // lists must still match the combo items.
                        ParameterManager.Save(new Param("MONEY_" + this.reportName + "_REPORT_PROFILE_ID",
                            ((int)this.profileIds[this.comboBoxProfile.SelectedIndex]).ToString()));
                        ParameterManager.Save(new Param("MONEY_" + this.reportName + "_REPORT_ACCOUNT_ID",
                            ((int)this.accountIds[this.comboBoxAccount.SelectedIndex]).ToString()));

                        if (this.report == MoneyReport.NetWorth)
                        {
                            NetWorthHtmlReport netWorthReport = new NetWorthHtmlReport((int)this.profileIds[this.comboBoxProfile.SelectedIndex],
                                (int)this.accountIds[this.comboBoxAccount.SelectedIndex], from, to, period);
                            formReport = new ReportForm(this.parentForm, netWorthReport.Generate());
                        }
                        else if (this.report == MoneyReport.ProfitAndLoss)
                        {
                            // The profit and loss checkbox is saved only for that report, which
                            // matches Init reading it only for that report.
                            ParameterManager.Save(new Param("MONEY_" + this.reportName + "_REPORT_IDENT_CATEGORIES",
                                this.checkBoxPALIdentCategories.Checked.ToString()));
                            ProfitAndLossHtmlReport profitAndLossReport = new ProfitAndLossHtmlReport((int)this.profileIds[this.comboBoxProfile.SelectedIndex],
                                (int)this.accountIds[this.comboBoxAccount.SelectedIndex], from, to, period,
                                this.checkBoxPALIdentCategories.Checked);
                            formReport = new ReportForm(this.parentForm, profitAndLossReport.Generate());
                        }
                        else if (this.report == MoneyReport.Transactions)
                        {
                            // Parameters
                            ParameterManager.Save(new Param("MONEY_" + this.reportName + "_REPORT_CATEGORY_ID",
                               ((int)this.categoryIds[this.comboBoxTransactionsCategory.SelectedIndex]).ToString()));
                            // The action and state are stored as indexes; Init sets them back as
                            // SelectedIndex values.
                            ParameterManager.Save(new Param("MONEY_" + this.reportName + "_REPORT_ACTION_ID",
                                this.comboBoxTransactionsAction.SelectedIndex.ToString()));
                            ParameterManager.Save(new Param("MONEY_" + this.reportName + "_REPORT_STATE_ID",
                                this.comboBoxTransactionsState.SelectedIndex.ToString()));

                            string content;
                            TransactionsHtmlReport transactionsReport = new TransactionsHtmlReport(
                                (int)this.profileIds[this.comboBoxProfile.SelectedIndex],
                                (int)this.accountIds[this.comboBoxAccount.SelectedIndex], from, to, period,
                                (int)this.categoryIds[this.comboBoxTransactionsCategory.SelectedIndex],
                                (LORVORIX.MPE.Domain.Action)this.comboBoxTransactionsAction.SelectedIndex,
                                 (TransactionState)this.comboBoxTransactionsState.SelectedIndex);
                            content = transactionsReport.Generate();
                            // If null cancel generating
                            if (content != null)
                            {
                                // A null result from Generate leaves formReport null, and the code
                                // below then cancels the event.
                                formReport = new ReportForm(this.parentForm, content);
                            }
                        }
                    }
                    finally
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    }

                    if (formReport == null)
                    {
                        // Clearing generating lets the user try again once nothing has been shown.
                        this.generating = false;
                        e.Cancel = true;
                    }
                    else
                    {
                        // Shows the report modally over the filter form and disposes it once it
                        // closes; generating stays true after a successful showing.
                        FormManager.ShowDialogForm(this.formReportFilters, formReport);
                        formReport.Dispose();
                        if (this.inputPanel.Enabled)
                        {
                            this.inputPanel.Enabled = false;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // A report form that was already built is disposed before rethrowing, and
                    // errors from that disposal are ignored so they do not hide the first
                    // exception.
                    if (formReport != null)
                    {
                        try
                        {
                            formReport.Dispose();
                        }
                        catch
                        {
                        }
                    }
                    this.generating = false;
                    throw exc;
                }
            }
            else if (this.generating)
            {
                // A call made while a report is being built only cancels; when dontGenerate is set
                // and nothing is being built, the event is left alone.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Setting dontGenerate before closing the filter form means any later ShowReport call
        /// builds nothing.
        /// </summary>
        public void Quit()
        {
            this.dontGenerate = true;
            if (this.inputPanel.Enabled)
            {
                this.inputPanel.Enabled = false;
            }
            this.formReportFilters.Close();
        }

        /// <summary>
        /// Moves the report-specific panel so it sits just below the last visible date row, then
        /// lets rangeMediator update the date controls.
        /// </summary>
        public void SetRange()
        {
            if (this.comboBoxRange.SelectedIndex == (int)Range.Custom)
            {
                if (this.report == MoneyReport.Transactions)
                {
                    // Custom shows both date rows and the to row ends at 110 (90 + 20), so the
                    // panel starts at 112.
                    this.panelTransactions.Top = 112;
                }
                else if (this.report == MoneyReport.ProfitAndLoss)
                {
                    this.panelPAL.Top = 112;
                }
            }
            else if (this.comboBoxRange.SelectedIndex == (int)Range.Until)
            {
                if (this.report == MoneyReport.Transactions)
                {
                    // Until shows only the from row, which ends at 88 (68 + 20), so the panel
                    // starts at 90.
                    this.panelTransactions.Top = 90;
                }
                else if (this.report == MoneyReport.ProfitAndLoss)
                {
                    this.panelPAL.Top = 90;
                }
            }
            else
            {
                if (this.report == MoneyReport.Transactions)
                {
                    // Other ranges hide both date rows, so the panel starts at 68, directly below
                    // the range combo (46 + 21 = 67).
                    this.panelTransactions.Top = 68;
                }
                else if (this.report == MoneyReport.ProfitAndLoss)
                {
                    this.panelPAL.Top = 68;
                }
            }
            this.rangeMediator.Set();
        }

        /// <summary>
        /// Reloads accounts for the newly selected profile with -1, which sets the account
        /// selection back to "All".
        /// </summary>
        public void SetProfile()
        {
            if (!this.dontSetProfile)
            {
                this.LoadAccounts((int)this.profileIds[this.comboBoxProfile.SelectedIndex], -1);
            }
        }

        /// <summary>
        /// Recomputes every control's bounds, but only when the current screen differs from the one
        /// last laid out. Widths follow the screen width: at width 240 the range combo is 162 wide
        /// (240 - 78), and the profile combo is 138 wide (240 - 102) and ends at 212, leaving room
        /// for the 21 pixel cancel button at x 216 (240 - 24).
        /// </summary>
        public void Activate()
        {
            Screen aCurrentScreen = Screen.Current;
            if (this.currentScreen == null || !this.currentScreen.Equals(aCurrentScreen))
            {
                this.labelRange.Bounds = new Rectangle(4, 48, 70, 16);
                this.comboBoxRange.Bounds = new Rectangle(74, 46, aCurrentScreen.Bounds.Width - 78, 21);
                this.labelFromDate.Bounds = new Rectangle(4, 70, 70, 16);
                this.dateTimePickerFromDate.Bounds = new Rectangle(74, 68, 84, 20);
                this.labelToDate.Bounds = new Rectangle(4, 92, 70, 16);
                this.dateTimePickerToDate.Bounds = new Rectangle(74, 90, 84, 20);

                this.labelProfile.Bounds = new Rectangle(4, 4, 70, 16);
                this.comboBoxProfile.Bounds = new Rectangle(74, 2, aCurrentScreen.Bounds.Width - 102, 21);
                this.labelAccount.Bounds = new Rectangle(4, 26, 70, 16);
                this.comboBoxAccount.Bounds = new Rectangle(74, 24, aCurrentScreen.Bounds.Width - 78, 21);

                // Both report panels start at 112 here; SetRange moves them to match the selected
                // range.
                this.panelTransactions.Bounds = new Rectangle(0, 112, aCurrentScreen.Bounds.Width, 68);
                this.labelTransactionsCategory.Bounds = new Rectangle(4, 2, 70, 16);
                this.comboBoxTransactionsCategory.Bounds = new Rectangle(74, 0, aCurrentScreen.Bounds.Width - 78, 21);
                this.labelTransactionsAction.Bounds = new Rectangle(4, 24, 70, 16);
                this.comboBoxTransactionsAction.Bounds = new Rectangle(74, 22, aCurrentScreen.Bounds.Width - 78, 21);
                this.labelTransactionsState.Bounds = new Rectangle(4, 46, 70, 16);
                this.comboBoxTransactionsState.Bounds = new Rectangle(74, 44, aCurrentScreen.Bounds.Width - 78, 21);

                this.panelPAL.Bounds = new Rectangle(0, 112, aCurrentScreen.Bounds.Width, 22);
                this.checkBoxPALIdentCategories.Bounds = new Rectangle(74, 2, aCurrentScreen.Bounds.Width - 78, 20);

                this.cancelButton.Bounds = new Rectangle(aCurrentScreen.Bounds.Width - 24, 0, 21, 21);
                // Stored last, so a failure partway through the layout leaves it unchanged and the
                // next call lays out again.
                this.currentScreen = Screen.Current;
            }
        }

        public void GotFocus()
        {
            // Makes the outer panel fill the visible desktop area for the current state of the
            // input panel, so it shrinks while the soft keyboard is shown.
            this.panelReportFilters.Bounds = new Rectangle(0, 0, Screen.Current.GetVisibleDesktop(this.inputPanel).Width,
                Screen.Current.GetVisibleDesktop(this.inputPanel).Height + 1);
        }

        public void BringParentFormToFront()
        {
            this.parentForm.BringToFront();
        }

        public void RegisterFormReportFilters(Form formReportFilters)
        {
            this.formReportFilters = formReportFilters;
        }

        public void RegisterParentForm(Form parentForm)
        {
            this.parentForm = parentForm;
        }

        public void RegisterComboBoxRange(ComboBox comboBoxRange)
        {
            this.comboBoxRange = comboBoxRange;
        }

        public void RegisterDateTimePickerFromDate(DateTimePicker dateTimePickerFromDate)
        {
            this.dateTimePickerFromDate = dateTimePickerFromDate;
        }

        public void RegisterDateTimePickerToDate(DateTimePicker dateTimePickerToDate)
        {
            this.dateTimePickerToDate = dateTimePickerToDate;
        }

        public void RegisterLabelFromDate(Label labelFromDate)
        {
            this.labelFromDate = labelFromDate;
        }

        public void RegisterLabelToDate(Label labelToDate)
        {
            this.labelToDate = labelToDate;
        }

        public void RegisterInputPanel(InputPanel inputPanel)
        {
            this.inputPanel = inputPanel;
        }

        public void RegisterComboBoxProfile(ComboBox comboBoxProfile)
        {
            this.comboBoxProfile = comboBoxProfile;
        }

        public void RegisterComboBoxAccount(ComboBox comboBoxAccount)
        {
            this.comboBoxAccount = comboBoxAccount;
        }
        public void RegisterComboBoxTransactionsAction(ComboBox comboBoxTransactionsAction)
        {
            this.comboBoxTransactionsAction = comboBoxTransactionsAction;
        }

        public void RegisterComboBoxTransactionsCategory(ComboBox comboBoxTransactionsCategory)
        {
            this.comboBoxTransactionsCategory = comboBoxTransactionsCategory;
        }

        public void RegisterPanelTransactions(Panel panelTransactions)
        {
            this.panelTransactions = panelTransactions;
        }

        public void RegisterCheckBoxPALIdentCategories(CheckBox checkBoxPALIdentCategories)
        {
            this.checkBoxPALIdentCategories = checkBoxPALIdentCategories;
        }

        public void RegisterPanelPAL(Panel panelPAL)
        {
            this.panelPAL = panelPAL;
        }

        public void RegisterLabelRange(Label labelRange)
        {
            this.labelRange = labelRange;
        }

        public void RegisterLabelProfile(Label labelProfile)
        {
            this.labelProfile = labelProfile;
        }

        public void RegisterLabelAccount(Label labelAccount)
        {
            this.labelAccount = labelAccount;
        }

        public void RegisterLabelTransactionsCategory(Label labelTransactionsCategory)
        {
            this.labelTransactionsCategory = labelTransactionsCategory;
        }

        public void RegisterLabelTransactionsAction(Label labelTransactionsAction)
        {
            this.labelTransactionsAction = labelTransactionsAction;
        }

        public void RegisterCancelButton(CancelButton cancelButton)
        {
            this.cancelButton = cancelButton;
        }

        public void RegisterPanelReportFilters(Panel panelReportFilters)
        {
            this.panelReportFilters = panelReportFilters;
        }

        public void RegisterLabelTransactionsState(Label labelTransactionsState)
        {
            this.labelTransactionsState = labelTransactionsState;
        }

        public void RegisterComboBoxTransactionsState(ComboBox comboBoxTransactionsState)
        {
            this.comboBoxTransactionsState = comboBoxTransactionsState;
        }

        /// <summary>
        /// Appends "All" (id -1) and then one item per profile row, and selects the row whose id
        /// equals profileId. ArrayList.Add returns the new position, so with row ids 5 and 9 and
        /// profileId 9 the list is [-1, 5, 9] and index 2 is selected. With no match the index
        /// stays 0 ("All"); with duplicate ids the last match wins. Unlike LoadAccounts, it clears
        /// neither list first.
        /// </summary>
        private void LoadProfiles(int profileId)
        {
            DataSet dataSet;
            DataRow dataRow;
            int id;
            int index = 0;

            this.comboBoxProfile.Items.Add("All");
            this.profileIds.Add(-1);
            dataSet = ProfileMapper.LoadSelectorList();
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                dataRow = dataSet.Tables[0].Rows[i];
                this.comboBoxProfile.Items.Add(dataRow["Name"]);
                id = (int)dataRow["Id"];
                if (id == profileId)
                {
                    index = this.profileIds.Add(id);
                }
                else
                {
                    this.profileIds.Add(id);
                }
            }
            this.comboBoxProfile.SelectedIndex = index;
        }

        private void LoadAccounts(int profileId, int accountId)
        {
            DataSet dataSet;
            DataRow dataRow;
            int id;
            int index = 0;

            // The combo and the id list are cleared together because this runs again on every
            // profile change, and the two must stay the same length.
            this.comboBoxAccount.Items.Clear();
            this.accountIds.Clear();
            this.comboBoxAccount.Items.Add("All");
            this.accountIds.Add(-1);
            dataSet = AccountMapper.LoadSelectorList(profileId);
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                dataRow = dataSet.Tables[0].Rows[i];
                this.comboBoxAccount.Items.Add(dataRow["Name"]);
                id = (int)dataRow["Id"];
                if (id == accountId)
                {
                    index = this.accountIds.Add(id);
                }
                else
                {
                    this.accountIds.Add(id);
                }
            }
            this.comboBoxAccount.SelectedIndex = index;
        }

        /// <summary>
        /// Fills the category combo the same way as the account combo, labelling each path by type:
        /// income rows get "(I) ", expense rows get "(E) ", and any other type gets "(T) ".
        /// </summary>
        private void LoadCategories(int categoryId)
        {
            DataSet dataSet;
            DataRow dataRow;
            int id;
            int index = 0;

            this.comboBoxTransactionsCategory.Items.Clear();
            this.categoryIds.Clear();
            this.comboBoxTransactionsCategory.Items.Add("All");
            this.categoryIds.Add(-1);
            dataSet = CategoryMapper.LoadSelectorList(false);
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                dataRow = dataSet.Tables[0].Rows[i];
                if ((CategoryType)dataRow["TypeId"] == CategoryType.Income)
                {
                    this.comboBoxTransactionsCategory.Items.Add("(I) " + dataRow["Path"]);
                }
                else if ((CategoryType)dataRow["TypeId"] == CategoryType.Expense)
                {
                    this.comboBoxTransactionsCategory.Items.Add("(E) " + dataRow["Path"]);
                }
                else
                {
                    this.comboBoxTransactionsCategory.Items.Add("(T) " + dataRow["Path"]);
                }
                id = (int)dataRow["Id"];
                if (id == categoryId)
                {
                    index = this.categoryIds.Add(id);
                }
                else
                {
                    this.categoryIds.Add(id);
                }
            }
            this.comboBoxTransactionsCategory.SelectedIndex = index;
        }
    }
}
