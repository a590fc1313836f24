/*
 * Builds a dialog for choosing a money report's filters and hands every decision about its
 * contents to a ReportFiltersMediator. The constructor creates the controls and registers each one
 * with the mediator, along with the form itself and the parent form. It then calls Init with the
 * report, so all registrations come before initialization. After that, each user or window event
 * is forwarded to one mediator method inside a try block: range or profile change, activation,
 * focus, closing, closed and cancel click. Most handlers report failures through ErrorMessageBox,
 * while the cancel click and closed handlers discard them silently.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using LORVORIX.MPE.UI.Money;
using LORVORIX.MPE.Domain;
using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI.Money {
    /// <summary>
    /// Form that gathers report filter choices; it holds the controls and one mediator and keeps no
    /// filter values of its own.
    /// </summary>
    public class ReportFiltersForm : Form	{
		#region Fields
        #region Forms Fields
        #region Controls
		private MainMenu mainMenu;
		/// <summary>
		/// Soft input panel; it is registered with the mediator and disposed with the form.
		/// </summary>
		private InputPanel inputPanel;
        /// <summary>
        /// Project-specific button type rather than the WinForms Button. Its Click calls the
        /// mediator's Quit, and every error-reporting handler hides it and shows it again around
        /// the message box.
        /// </summary>
        private CancelButton cancelButton;
        private Label labelRange;
		private ComboBox comboBoxRange;
		private Label labelFromDate;
		private Label labelToDate;
		private DateTimePicker dateTimePickerFromDate;
        private DateTimePicker dateTimePickerToDate;
        private Label labelProfile;
        private ComboBox comboBoxProfile;
        private Label labelAccount;
        private ComboBox comboBoxAccount;
        /// <summary>
        /// Holds the category, action and state label and combo box pairs. It is created hidden,
        /// and nothing in this form makes it visible, so showing it depends on code that holds the
        /// registered reference.
        /// </summary>
        private Panel panelTransactions;
        private ComboBox comboBoxTransactionsCategory;
        private Label labelTransactionsCategory;
        private ComboBox comboBoxTransactionsAction;
        private Label labelTransactionsAction;
        /// <summary>
        /// Holds only the sub-category checkbox and is also created hidden.
        /// </summary>
        private Panel panelPAL;
        private CheckBox checkBoxPALIdentCategories;
        /// <summary>
        /// Single container parented to the form; every other control except the input panel sits
        /// in it, either directly or through the two inner panels.
        /// </summary>
        private Panel panelReportFilters;
        private Label labelTransactionsState;
        private ComboBox comboBoxTransactionsState;
        #endregion
        #endregion
        #region Remaining Fields
		/// <summary>
		/// Assigned in the constructor after InitializeComponents, and every event handler
		/// dereferences it.
		/// </summary>
		private ReportFiltersMediator mediator;
		#endregion
		#endregion
		#region Constructors
		/// <summary>
		/// The order here matters. Controls must exist before they are registered, because each
		/// Register call passes the field's current value, and Init comes last so that it runs with
		/// every control already registered.
		/// </summary>
		public ReportFiltersForm(Form parentForm, MoneyReport report) {
			// Must run first: before it every control field is null, and each Register call below
			// would receive null.
			this.InitializeComponents();
			this.mediator = new ReportFiltersMediator();
			this.mediator.RegisterFormReportFilters(this);
			// This is the only place the parent form is handed over, and the Closed handler later
			// calls BringParentFormToFront on the mediator.
			this.mediator.RegisterParentForm(parentForm);
			this.mediator.RegisterComboBoxRange(this.comboBoxRange);
			this.mediator.RegisterDateTimePickerFromDate(this.dateTimePickerFromDate);
			this.mediator.RegisterDateTimePickerToDate(this.dateTimePickerToDate);
			this.mediator.RegisterLabelFromDate(this.labelFromDate);
			this.mediator.RegisterLabelToDate(this.labelToDate);
            this.mediator.RegisterInputPanel(this.inputPanel);
            this.mediator.RegisterComboBoxProfile(this.comboBoxProfile);
            this.mediator.RegisterComboBoxAccount(this.comboBoxAccount);
            this.mediator.RegisterComboBoxTransactionsAction(this.comboBoxTransactionsAction);
            this.mediator.RegisterComboBoxTransactionsCategory(this.comboBoxTransactionsCategory);
            this.mediator.RegisterPanelTransactions(this.panelTransactions);
            this.mediator.RegisterCheckBoxPALIdentCategories(this.checkBoxPALIdentCategories);
            this.mediator.RegisterPanelPAL(this.panelPAL);
            this.mediator.RegisterLabelRange(this.labelRange);
            this.mediator.RegisterLabelProfile(this.labelProfile);
            this.mediator.RegisterLabelAccount(this.labelAccount);
            this.mediator.RegisterLabelTransactionsCategory(this.labelTransactionsCategory);
            this.mediator.RegisterLabelTransactionsAction(this.labelTransactionsAction);
            this.mediator.RegisterCancelButton(this.cancelButton);
            this.mediator.RegisterPanelReportFilters(this.panelReportFilters);
            this.mediator.RegisterLabelTransactionsState(this.labelTransactionsState);
            this.mediator.RegisterComboBoxTransactionsState(this.comboBoxTransactionsState);
            // Called once, after every registration, with the report passed into the constructor;
            // this is the only place the report is used in this class.
            this.mediator.Init(report);
		}
		#endregion
        #region InitializeComponents
        /// <summary>
        /// Creates the controls and sets their texts, date formats, parents and event handlers,
        /// then attaches the form events. It assigns no sizes or positions to any control.
        /// </summary>
        private void InitializeComponents() {
            this.mainMenu = new MainMenu();
            this.inputPanel = new InputPanel();
            this.labelRange = new Label();
            this.comboBoxRange = new ComboBox();
            this.labelFromDate = new Label();
            this.labelToDate = new Label();
            this.labelProfile = new Label();
            this.comboBoxProfile = new ComboBox();
            this.labelAccount = new Label();
            this.comboBoxAccount = new ComboBox();
            this.panelTransactions = new Panel();
            this.comboBoxTransactionsCategory = new ComboBox();
            this.labelTransactionsCategory = new Label();
            this.comboBoxTransactionsAction = new ComboBox();
            this.labelTransactionsAction = new Label();
            this.panelPAL = new Panel();
            this.checkBoxPALIdentCategories = new CheckBox();
            this.cancelButton = new CancelButton();
            this.dateTimePickerFromDate = new DateTimePicker();
            this.dateTimePickerToDate = new DateTimePicker();
            this.panelReportFilters = new Panel();
            this.labelTransactionsState = new Label();
            this.comboBoxTransactionsState = new ComboBox();
            // 
            // this.labelRange
            // 
            this.labelRange.Text = "Range:";
            // 
            // this.comboBoxRange
            // 
            this.comboBoxRange.SelectedIndexChanged += new EventHandler(this.comboBoxRange_SelectedIndexChanged);
            // 
            // this.labelFromDate
            // 
            this.labelFromDate.Text = "From:";
            // 
            // this.labelToDate
            // 
            this.labelToDate.Text = "To:";
            // 
            // this.labelProfile
            // 
            this.labelProfile.Text = "Profile:";
            // 
            // this.comboBoxProfile
            // 
            this.comboBoxProfile.SelectedIndexChanged += new EventHandler(this.comboBoxProfile_SelectedIndexChanged);
            // 
            // this.labelAccount
            // 
            this.labelAccount.Text = "Account:";
            // 
            // this.labelTransactionsCategory
            // 
            this.labelTransactionsCategory.Parent = this.panelTransactions;
            // 
            // comboBoxTransactionsCategory
            // 
            this.comboBoxTransactionsCategory.Parent = this.panelTransactions;
            // 
            // labelTransactionsAction
            // 
            this.labelTransactionsAction.Parent = this.panelTransactions;
            // 
            // comboBoxTransactionsAction
            // 
            this.comboBoxTransactionsAction.Parent = this.panelTransactions;
            // 
            // labelTransactionsState
            // 
            this.labelTransactionsState.Parent = this.panelTransactions;
            // 
            // comboBoxTransactionsState
            // 
            this.comboBoxTransactionsState.Parent = this.panelTransactions;
            // 
            // panelTransactions
            // 
            this.panelTransactions.Visible = false;
            // 
            // labelTransactionsCategory
            // 
            this.labelTransactionsCategory.Text = "Category:";
            // 
            // labelTransactionsAction
            // 
            this.labelTransactionsAction.Text = "Action:";
            // 
            // labelTransactionsState
            // 
            this.labelTransactionsState.Text = "State:";
            // 
            // checkBoxPALIdentCategories
            // 
            this.checkBoxPALIdentCategories.Parent = this.panelPAL;
            // The sub-category option starts ticked, with both Checked and CheckState set to the
            // checked state.
            this.checkBoxPALIdentCategories.Checked = true;
            this.checkBoxPALIdentCategories.CheckState = CheckState.Checked;
            this.checkBoxPALIdentCategories.Text = "Ident sub categories";
            // 
            // panelPAL
            // 
            this.panelPAL.Visible = false;
            // 
            // this.cancelButton
            // 
            this.cancelButton.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // this.dateTimePickerFromDate
            // 
            this.dateTimePickerFromDate.Format = DateTimePickerFormat.Short;
            // 
            // this.dateTimePickerToDate
            // 
            this.dateTimePickerToDate.Format = DateTimePickerFormat.Short;
            // 
            // this.cancelButton
            // 
            this.cancelButton.Parent = this.panelReportFilters;
            // 
            // this.labelProfile
            // 
            this.labelProfile.Parent = this.panelReportFilters;
            // 
            // this.comboBoxProfile
            // 
            this.comboBoxProfile.Parent = this.panelReportFilters;
            // 
            // this.labelAccount
            // 
            this.labelAccount.Parent = this.panelReportFilters;
            // 
            // this.comboBoxAccount
            // 
            this.comboBoxAccount.Parent = this.panelReportFilters;
            // 
            // this.labelRange
            // 
            this.labelRange.Parent = this.panelReportFilters;
            // 
            // this.comboBoxRange
            // 
            this.comboBoxRange.Parent = this.panelReportFilters;
            // 
            // this.labelFromDate
            // 
            this.labelFromDate.Parent = this.panelReportFilters;
            // 
            // this.dateTimePickerFromDate
            // 
            this.dateTimePickerFromDate.Parent = this.panelReportFilters;
            // 
            // this.labelToDate
            // 
            this.labelToDate.Parent = this.panelReportFilters;
            // 
            // this.dateTimePickerToDate
            // 
            this.dateTimePickerToDate.Parent = this.panelReportFilters;
            // 
            // this.panelPAL
            // 
            this.panelPAL.Parent = this.panelReportFilters;
            // 
            // this.panelTransactions
            // 
            this.panelTransactions.Parent = this.panelReportFilters;
            // 
            // this.panelReportFilters
            // 
            this.panelReportFilters.Parent = this;
            // 
            // this
            // 
            this.Menu = this.mainMenu;
            // In WinForms, Closing runs before Closed: Closing can veto the close through its
            // CancelEventArgs, and Closed runs only once the close goes ahead.
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ReportFiltersForm_Closing);
            this.Closed += new System.EventHandler(this.ReportFiltersForm_Closed);
            // Activated and GotFocus both forward to the mediator, so each return of the form to
            // the foreground can trigger two mediator calls.
            this.Activated += new System.EventHandler(this.ReportFiltersForm_Activated);
            this.GotFocus += new System.EventHandler(this.ReportFiltersForm_GotFocus);
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Disposes each child control and the input panel explicitly, whatever the value of
        /// disposing, before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {
            this.cancelButton.Dispose();
            this.labelRange.Dispose();
            this.comboBoxRange.Dispose();
            this.labelFromDate.Dispose();
            this.labelToDate.Dispose();
            this.dateTimePickerFromDate.Dispose();
            this.dateTimePickerToDate.Dispose();
            this.labelProfile.Dispose();
            this.comboBoxProfile.Dispose();
            this.labelAccount.Dispose();
            this.comboBoxAccount.Dispose();
            this.panelTransactions.Dispose();
            this.comboBoxTransactionsCategory.Dispose();
            this.labelTransactionsCategory.Dispose();
            this.comboBoxTransactionsAction.Dispose();
            this.labelTransactionsAction.Dispose();
            this.checkBoxPALIdentCategories.Dispose();
            this.labelTransactionsState.Dispose();
            this.comboBoxTransactionsState.Dispose();
            this.panelPAL.Dispose();
            this.panelReportFilters.Dispose();
            this.inputPanel.Dispose();
            // Base disposal runs last, after the controls it parents have already been disposed
            // here.
            base.Dispose(disposing);
        }
        #endregion
		#region Event handlers

		/// <summary>
		/// Closing is where ShowReport is called. The mediator receives the same CancelEventArgs,
		/// so it can let the form close or set Cancel itself.
		/// </summary>
		private void ReportFiltersForm_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				this.mediator.ShowReport(e);
			} catch (Exception exception) {
                // On any exception the close is cancelled, so the form stays open with its current
                // selections and the error is shown over it.
                e.Cancel = true;
                // The cancel button is hidden while the error box is displayed and shown again
                // once ErrorMessageBox.Show returns; the same pattern repeats in every handler
                // that reports errors.
                this.cancelButton.Visible = false;
                ErrorMessageBox.Show(exception);
                this.cancelButton.Visible = true;
			}
		}

		/// <summary>
		/// Exceptions from Quit are caught and discarded, so a failing cancel gives the user no
		/// message.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e) {
			try {
				this.mediator.Quit();
			} catch (Exception) {}
		}

		/// <summary>
		/// Unlike Closing, a failure here cancels nothing; the exception is only reported, and the
		/// form stays as it is.
		/// </summary>
		private void ReportFiltersForm_Activated(object sender, EventArgs e) {
			try {
				this.mediator.Activate();
			} catch (Exception exception) {
                this.cancelButton.Visible = false;
                ErrorMessageBox.Show(exception);
                this.cancelButton.Visible = true;
            }
		}

		/// <summary>
		/// Runs after the form has closed and asks the mediator to bring the parent form forward.
		/// Any failure is ignored because there is no open form left to report it on.
		/// </summary>
		private void ReportFiltersForm_Closed(object sender, EventArgs e) {
			try {
				this.mediator.BringParentFormToFront();
			} catch (Exception) {}
		}

		/// <summary>
		/// Changes to the range selection go to SetRange. No arguments are passed, so the new
		/// selection can only reach the mediator through the combo box registered in the
		/// constructor.
		/// </summary>
		private void comboBoxRange_SelectedIndexChanged(object sender, EventArgs e) {
			try {
				this.mediator.SetRange();
			} catch (Exception exception) {
                this.cancelButton.Visible = false;
                ErrorMessageBox.Show(exception);
                this.cancelButton.Visible = true;
			}
        }

        /// <summary>
        /// Same pattern as the range box, calling SetProfile when the profile selection changes.
        /// </summary>
        private void comboBoxProfile_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                this.mediator.SetProfile();
            } catch (Exception exception) {
                this.cancelButton.Visible = false;
                ErrorMessageBox.Show(exception);
                this.cancelButton.Visible = true;
            }
        }

        /// <summary>
        /// GotFocus can fire alongside Activated, so both Activate and GotFocus on the mediator may
        /// run for one return to the form, each with its own error report.
        /// </summary>
        private void ReportFiltersForm_GotFocus(object sender, EventArgs e) {
			try {
				this.mediator.GotFocus();
			} catch (Exception exception) {
                this.cancelButton.Visible = false;
                ErrorMessageBox.Show(exception);
                this.cancelButton.Visible = true;
			}
		}
		#endregion
    }
}
