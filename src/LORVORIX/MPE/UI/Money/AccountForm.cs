/*
 * Lets the user create or edit an account on two tab pages, General and Contact, while all data
 * handling lives in AccountMediator. The constructor first builds the controls, then registers the
 * form, its parent and each control with a new mediator, and only then asks the mediator to
 * prepare an added or a modified account from the given id. Every form, menu, button and input
 * panel handler, and each CurrencyObserver notification, forwards to one mediator call. Failures
 * are shown with ErrorMessageBox, and closing the form saves through the mediator and is cancelled
 * if that save throws.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using Microsoft.WindowsCE.Forms;

#endregion

namespace LORVORIX.MPE.UI.Money
{
	/// <summary>
	/// Implements CurrencyObserver, so the three Notify methods below receive currency inserts,
	/// updates and deletions and pass them on to the mediator.
	/// </summary>
	public class AccountForm : System.Windows.Forms.Form, CurrencyObserver
	{
        private System.Windows.Forms.TabControl tabControlAccount;
        private System.Windows.Forms.TabPage tabPageGeneral;
        private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.MainMenu mainMenu;
		private InputPanel inputPanel;
		private System.Windows.Forms.Label labelNameOfCredit;
		private System.Windows.Forms.Label labelNameOfDebit;
		private System.Windows.Forms.ComboBox comboBoxCurrency;
		private System.Windows.Forms.Label labelCurrency;
		private System.Windows.Forms.Label labelOpeningBalance;
		private System.Windows.Forms.TextBox textBoxNameOfCredit;
		private System.Windows.Forms.TextBox textBoxNameOfDebit;
        private System.Windows.Forms.TabPage tabPageContact;
		private System.Windows.Forms.TextBox textBoxAccountNumber;
		private System.Windows.Forms.Label labelAccountNumber;
		private System.Windows.Forms.TextBox textBoxContactFirstName;
		private System.Windows.Forms.Label labelContactFirstName;
		private System.Windows.Forms.Label labelContactLastName;
		private System.Windows.Forms.TextBox textBoxContactLastName;
		private System.Windows.Forms.Label labelContactPhone;
		private System.Windows.Forms.TextBox textBoxContactPhone;
        private System.Windows.Forms.Label labelCurrencyCode;
        /// <summary>
        /// One cancel button per tab page, both wired to the same Click handler; every error path
        /// hides both while its message is shown.
        /// </summary>
        private CancelButton cancelButtonGeneral;
        private CancelButton cancelButtonContact;
        private IconButton iconButton;
        private System.Windows.Forms.MenuItem menuItemTools;
        private System.Windows.Forms.MenuItem menuItemCurrencies;
		private System.Windows.Forms.TextBox textBoxContactEmailAddress;
		private System.Windows.Forms.Label labelContactEmailAddress;
		private System.Windows.Forms.Label labelIcon;
		/// <summary>
		/// Opening balance entry, given an AmountFormat in InitializeComponents.
		/// </summary>
		private NumericTextBox numericTextBoxOpeningBalance;
		private System.Windows.Forms.Panel panelAccount;
		/// <summary>
		/// Created in InitMediator; every event handler below depends on it being set.
		/// </summary>
		private AccountMediator mediator;
		
 		/// <summary>
 		/// newAccount chooses the initialisation path: the id goes unchanged to InitAdd when it is
 		/// true and to InitModify otherwise.
 		/// </summary>
 		public AccountForm(Form parentForm, int id, bool newAccount)
		{
			this.InitializeComponents();
			
			// Must follow InitializeComponents, since every Register call passes a control field
			// that would still be null before it.
			this.InitMediator(parentForm);
			
			if (newAccount)
			{
				this.mediator.InitAdd(id);
			}
			else
			{
                this.mediator.InitModify(id);
			}			
		}
		
		/// <summary>
		/// Hands the mediator references to the form, the parent form, the input panel and each
		/// tab, label, text box and button; beyond these controls the form keeps no state, and
		/// later events only call the mediator.
		/// </summary>
		private void InitMediator(Form parentForm)
		{
			this.mediator = new AccountMediator();
			this.mediator.RegisterFormAccount(this);
			this.mediator.RegisterParentForm(parentForm);
			this.mediator.RegisterTabControlAccount(tabControlAccount);
			this.mediator.RegisterTextBoxName(this.textBoxName);
			this.mediator.RegisterInputPanel(this.inputPanel);
			this.mediator.RegisterComboBoxCurrency(this.comboBoxCurrency);
			this.mediator.RegisterNumericTextBoxOpeningBalance(this.numericTextBoxOpeningBalance);
			this.mediator.RegisterTextBoxNameOfCredit(this.textBoxNameOfCredit);
			this.mediator.RegisterTextBoxNameOfDebit(this.textBoxNameOfDebit);
			this.mediator.RegisterTextBoxAccountNumber(this.textBoxAccountNumber);
			this.mediator.RegisterTextBoxContactFirstName(this.textBoxContactFirstName);
			this.mediator.RegisterTextBoxContactLastName(this.textBoxContactLastName);
			this.mediator.RegisterTextBoxContactPhone(this.textBoxContactPhone);
			this.mediator.RegisterLabelCurrencyCode(this.labelCurrencyCode);
			this.mediator.RegisterTextBoxContactEmailAddress(this.textBoxContactEmailAddress);
			this.mediator.RegisterIconButton(this.iconButton);
			this.mediator.RegisterTabPageGeneral(this.tabPageGeneral);
			this.mediator.RegisterTabPageContact(this.tabPageContact);
			this.mediator.RegisterLabelName(this.labelName);
			this.mediator.RegisterLabelCurrency(this.labelCurrency);
			this.mediator.RegisterLabelNameOfCredit(this.labelNameOfCredit);
			this.mediator.RegisterLabelNameOfDebit(this.labelNameOfDebit);
			this.mediator.RegisterLabelOpeningBalance(this.labelOpeningBalance);
			this.mediator.RegisterLabelAccountNumber(this.labelAccountNumber);
			this.mediator.RegisterLabelContactEmailAddress(this.labelContactEmailAddress);
			this.mediator.RegisterLabelContactPhone(this.labelContactPhone);
			this.mediator.RegisterLabelContactFirstName(this.labelContactFirstName);
			this.mediator.RegisterLabelContactLastName(this.labelContactLastName);
			this.mediator.RegisterLabelIcon(this.labelIcon);
			this.mediator.RegisterCancelButtonGeneral(this.cancelButtonGeneral);
			this.mediator.RegisterCancelButtonContact(this.cancelButtonContact);
			this.mediator.RegisterPanelAccount(this.panelAccount);
		}
		
		/// <summary>
		/// Creates the controls, sets their captions, text limits and parents, and hooks events; no
		/// sizes or positions are set here. Text limits are 50 characters for the account name,
		/// account number and contact names, and 20 for the debit and credit names, phone and
		/// email.
		/// </summary>
		private void InitializeComponents()
		{
			this.tabControlAccount = new TabControl();
			this.tabPageGeneral = new TabPage();
			this.labelIcon = new Label();
			this.textBoxAccountNumber = new TextBox();
			this.labelAccountNumber = new Label();
			this.labelCurrencyCode = new Label();
			this.textBoxNameOfCredit = new TextBox();
			this.labelNameOfCredit = new Label();
			this.textBoxNameOfDebit = new TextBox();
			this.labelNameOfDebit = new Label();
			this.labelOpeningBalance = new Label();
			this.textBoxName = new TextBox();
			this.labelName = new Label();
			this.comboBoxCurrency = new ComboBox();
			this.labelCurrency = new Label();
			this.tabPageContact = new TabPage();
			this.labelContactEmailAddress = new Label();
			this.textBoxContactEmailAddress = new TextBox();
			this.textBoxContactPhone = new TextBox();
			this.labelContactPhone = new Label();
			this.textBoxContactLastName = new TextBox();
			this.labelContactLastName = new Label();
			this.textBoxContactFirstName = new TextBox();
			this.labelContactFirstName = new Label();
			this.mainMenu = new MainMenu();
			this.menuItemTools = new MenuItem();
            this.menuItemCurrencies = new System.Windows.Forms.MenuItem();
			this.inputPanel = new InputPanel();
			this.cancelButtonGeneral = new CancelButton();
			this.cancelButtonContact = new CancelButton();
			this.iconButton = new IconButton();
			this.numericTextBoxOpeningBalance = new NumericTextBox();
			this.panelAccount = new Panel();
			// Adding the pages in this order puts General at index 0, selected first, and Contact
			// at index 1.
			this.tabControlAccount.Controls.Add(this.tabPageGeneral);
			this.tabControlAccount.Controls.Add(this.tabPageContact);
			this.tabControlAccount.SelectedIndex = 0;
			this.cancelButtonGeneral.Parent = this.tabPageGeneral;
			this.labelName.Parent = this.tabPageGeneral;
			this.textBoxName.Parent = this.tabPageGeneral;
			this.labelCurrency.Parent = this.tabPageGeneral;
			this.comboBoxCurrency.Parent = this.tabPageGeneral;
			this.labelOpeningBalance.Parent = this.tabPageGeneral;
			this.numericTextBoxOpeningBalance.Parent = this.tabPageGeneral;
			this.labelCurrencyCode.Parent = this.tabPageGeneral;
			this.labelNameOfDebit.Parent = this.tabPageGeneral;
            this.textBoxNameOfDebit.Parent = this.tabPageGeneral;
            this.labelNameOfCredit.Parent = this.tabPageGeneral;
            this.textBoxNameOfCredit.Parent = this.tabPageGeneral;
            this.labelAccountNumber.Parent = this.tabPageGeneral;
            this.textBoxAccountNumber.Parent = this.tabPageGeneral;
            this.labelIcon.Parent = this.tabPageGeneral;
            this.iconButton.Parent = this.tabPageGeneral;
            this.tabPageGeneral.Text = "General";
            this.labelIcon.Text = "Icon:";
            this.textBoxAccountNumber.MaxLength = 50;
            this.textBoxAccountNumber.Text = "";
            this.labelAccountNumber.Text = "Account num.:";
            this.textBoxNameOfCredit.MaxLength = 20;
            this.textBoxNameOfCredit.Text = "";
            this.labelNameOfCredit.Text = "Credit name:";
            this.textBoxNameOfDebit.MaxLength = 20;
            this.textBoxNameOfDebit.Text = "";
            this.labelNameOfDebit.Text = "Debit name:";
            this.labelOpeningBalance.Text = "Opening bal.:";
            this.textBoxName.MaxLength = 50;
            this.textBoxName.Text = "";
            this.labelName.Text = "Name:";
            // Hooked here, before InitMediator runs, so any selection change made later raises
            // SetCurrencyCode.
            this.comboBoxCurrency.SelectedIndexChanged += new System.EventHandler(this.comboBoxCurrency_SelectedIndexChanged);
            this.labelCurrency.Text = "Currency:";
			this.cancelButtonContact.Parent = this.tabPageContact;
            this.labelContactFirstName.Parent = this.tabPageContact;
            this.textBoxContactFirstName.Parent = this.tabPageContact;
            this.labelContactLastName.Parent = this.tabPageContact;
            this.textBoxContactLastName.Parent = this.tabPageContact;
            this.labelContactPhone.Parent = this.tabPageContact;
            this.textBoxContactPhone.Parent = this.tabPageContact;
            this.labelContactEmailAddress.Parent = this.tabPageContact;
            this.textBoxContactEmailAddress.Parent = this.tabPageContact;
            this.tabPageContact.Text = "Contact";
            this.labelContactEmailAddress.Text = "Email:";
            this.textBoxContactEmailAddress.MaxLength = 20;
            this.textBoxContactEmailAddress.Text = "";
            this.textBoxContactPhone.MaxLength = 20;
            this.textBoxContactPhone.Text = "";
            this.labelContactPhone.Text = "Phone:";
            this.textBoxContactLastName.MaxLength = 50;
            this.textBoxContactLastName.Text = "";
            this.labelContactLastName.Text = "Last name:";
            this.textBoxContactFirstName.MaxLength = 50;
            this.textBoxContactFirstName.Text = "";
            this.labelContactFirstName.Text = "First name:";
            this.mainMenu.MenuItems.Add(this.menuItemTools);
            this.menuItemTools.MenuItems.Add(this.menuItemCurrencies);
            this.menuItemTools.Text = "Tools";
            this.menuItemCurrencies.Text = "Currencies...";
            this.menuItemCurrencies.Click += new System.EventHandler(this.menuItemCurrencies_Click);
			this.cancelButtonGeneral.Click += new System.EventHandler(this.buttonCancel_Click);
			this.cancelButtonContact.Click += new System.EventHandler(this.buttonCancel_Click);
			// The icon button's picture comes from another embedded GIF; as with any manifest
			// resource, a name mismatch yields a null stream.
			this.iconButton.Icon = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"LORVORIX.MPE.UI.Money.LeftArrow.gif"));
			this.iconButton.Click += new System.EventHandler(this.buttonIcon_Click);
			this.numericTextBoxOpeningBalance.Format = new AmountFormat();
			// Showing or hiding the soft input panel triggers the same mediator.GotFocus call as
			// the form gaining focus.
			this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
			// The tab control sits inside panelAccount, which alone is parented to the form.
			this.tabControlAccount.Parent = this.panelAccount;
			this.panelAccount.Parent = this;
			this.Menu = this.mainMenu;
            // Closing runs before Closed: Closing saves and may cancel, and Closed only returns
            // the parent to the front.
            this.Closing += new System.ComponentModel.CancelEventHandler(this.AccountForm_Closing);
			this.GotFocus += new System.EventHandler(this.AccountForm_GotFocus);
            this.Closed += new System.EventHandler(this.AccountForm_Closed);
            this.Activated += new System.EventHandler(this.AccountForm_Activated);
 		}
		
		/// <summary>
		/// Disposes each control the form created, one by one, before the base form; the tab pages
		/// go before their tab control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			this.tabPageGeneral.Dispose();
			this.tabPageContact.Dispose();
			this.tabControlAccount.Dispose();
			this.labelName.Dispose();
			this.labelNameOfCredit.Dispose();
			this.labelNameOfDebit.Dispose();
			this.labelCurrency.Dispose();
			this.labelOpeningBalance.Dispose();
			this.labelAccountNumber.Dispose();
			this.labelContactFirstName.Dispose();
			this.labelContactLastName.Dispose();
			this.labelContactPhone.Dispose();
			this.labelCurrencyCode.Dispose();
			this.labelContactEmailAddress.Dispose();
			this.labelIcon.Dispose();
			this.comboBoxCurrency.Dispose();
			this.textBoxName.Dispose();
			this.numericTextBoxOpeningBalance.Dispose();
			this.textBoxNameOfCredit.Dispose();
			this.textBoxNameOfDebit.Dispose();
			this.textBoxAccountNumber.Dispose();
			this.textBoxContactFirstName.Dispose();
			this.textBoxContactLastName.Dispose();
			this.textBoxContactPhone.Dispose();
			this.textBoxContactEmailAddress.Dispose();
            this.cancelButtonGeneral.Dispose();
            this.cancelButtonContact.Dispose();
            this.iconButton.Dispose();
			this.panelAccount.Dispose();
			this.inputPanel.Dispose();
			
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Currency observer callback. If the mediator throws, both cancel buttons are hidden while
		/// ErrorMessageBox.Show runs and shown again after it returns; the exception is not
		/// rethrown, so the notifying code never sees it.
		/// </summary>
		public void NotifyInsertCurrency(LORVORIX.MPE.Domain.Currency currency)
		{
			try
			{
				this.mediator.NotifyInsertCurrency(currency);
			}
			catch (Exception ex)
			{
				this.cancelButtonGeneral.Visible = false;
                this.cancelButtonContact.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonContact.Visible = true;
			}
		}
		
		/// <summary>
		/// Same error handling as NotifyInsertCurrency, for a changed currency.
		/// </summary>
		public void NotifyUpdateCurrency(LORVORIX.MPE.Domain.Currency currency)
		{
			try
			{
				this.mediator.NotifyUpdateCurrency(currency);
			}
			catch (Exception ex)
			{
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonContact.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonContact.Visible = true;
            }
		}
		
		/// <summary>
		/// Receives only the id of the deleted currency, not the object; errors are handled as in
		/// NotifyInsertCurrency.
		/// </summary>
		public void NotifyDeleteCurrency(int currencyId)
		{
			try
			{
				this.mediator.NotifyDeleteCurrency(currencyId);
			}
			catch (Exception ex)
			{
				this.cancelButtonGeneral.Visible = false;
                this.cancelButtonContact.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonContact.Visible = true;
            }
		}
	
		/// <summary>
		/// Closing always tries to save through SaveAndQuit. If that throws, setting e.Cancel keeps
		/// the form open and the error is shown, so a failed save never closes the form silently.
		/// </summary>
		private void AccountForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				this.mediator.SaveAndQuit();
			}
			catch (Exception ex)
			{
				e.Cancel = true;
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonContact.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonContact.Visible = true;
            }
		}
		
		/// <summary>
		/// Shared by both cancel buttons. Unlike the other handlers, any exception from Quit is
		/// discarded without a message.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			try
			{
				this.mediator.Quit();
			}
			catch (Exception)
			{
				// No actions needed			
			}
		}
		
		/// <summary>
		/// Runs after the form has closed; errors are ignored, so closing never raises a message.
		/// </summary>
		private void AccountForm_Closed(object sender, EventArgs e)
		{
			try
			{
				this.mediator.BringParentFormToFront();				
			}
			catch (Exception)
			{
				// No actions needed
			}
		}

		/// <summary>
		/// Each time the form gains focus the mediator's GotFocus runs; errors use the same hide,
		/// show and restore pattern for the cancel buttons.
		/// </summary>
		private void AccountForm_GotFocus(object sender, EventArgs e)
		{
			try
			{
				this.mediator.GotFocus();
			}
			catch (Exception ex)
			{
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonContact.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonContact.Visible = true;
            }
		}
		
		/// <summary>
		/// Same call as AccountForm_GotFocus, so the mediator cannot tell which of the two events
		/// fired.
		/// </summary>
		private void inputPanel_EnabledChanged(object sender, EventArgs e)
		{
			try
			{
				this.mediator.GotFocus();
			}
			catch (Exception ex)
			{
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonContact.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonContact.Visible = true;
            }		
		}
		
		/// <summary>
		/// Each change of the selected currency calls SetCurrencyCode; labelCurrencyCode is the
		/// code label registered with the mediator.
		/// </summary>
		private void comboBoxCurrency_SelectedIndexChanged(object sender, EventArgs e)
		{
            try
            {
                this.mediator.SetCurrencyCode();
            }
			catch (Exception ex)
			{
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonContact.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonContact.Visible = true;
            }		
		}
		
        private void comboBoxIcon_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.mediator.SetIcon();
            }
            catch (Exception ex)
            {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonContact.Visible = false;
                ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonContact.Visible = true;
            }
        }        
        
		/// <summary>
		/// Handler for the Tools, Currencies... menu entry; forwards to ShowCurrencies.
		/// </summary>
		private void menuItemCurrencies_Click(object sender, EventArgs e)
		{
            try
            {
                this.mediator.ShowCurrencies();
            }
			catch (Exception ex)
			{
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonContact.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonContact.Visible = true;
            }		
		}

		/// <summary>
		/// Clicking the left-arrow icon button calls the mediator's SetIcon.
		/// </summary>
		private void buttonIcon_Click(object sender, EventArgs e)
		{
            try
            {
                this.mediator.SetIcon();
            }
			catch (Exception ex)
			{
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonContact.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonContact.Visible = true;
            }				
		}
        
        /// <summary>
        /// Activated is hooked separately from GotFocus and calls the mediator's Activate with the
        /// usual error handling.
        /// </summary>
        private void AccountForm_Activated(object sender, EventArgs e)
        {
            try
            {
                this.mediator.Activate();
            }
            catch (Exception ex)
            {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonContact.Visible = false;
                ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonContact.Visible = true;
            }				
        }
	}
}
