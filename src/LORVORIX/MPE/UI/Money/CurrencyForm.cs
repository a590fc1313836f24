/*
 * Window for adding or editing one currency; all its logic sits in a CurrencyMediator that
 * receives every control. Each constructor builds the controls, registers them with the mediator
 * and then calls the matching Init. The mediator depends on that order, since Init lays out and
 * fills the registered controls. Closing the form is what saves: the Closing handler calls
 * SaveAndQuit and cancels the close if it throws, while the cancel button goes through Quit, which
 * closes without saving. Activation, focus and input panel changes go to the mediator for layout,
 * and their errors appear in an error box.
 */
namespace LORVORIX.MPE.UI.Money
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Microsoft.WindowsCE.Forms;

	public class CurrencyForm : Form
	{
		MainMenu mainMenu;
		/// <summary>
		/// Soft input panel; its EnabledChanged event also resizes the content panel.
		/// </summary>
		InputPanel inputPanel;

		private CancelButton cancelButton;
		private Label labelCode;
		private TextBox textBoxCode;
		private Label labelName;
		private TextBox textBoxName;
		private Label labelRate;
		private NumericTextBox numericTextBoxRate;
		private Panel panelCurrency;

		CurrencyMediator mediator;

		/// <summary>
		/// Add a currency, the local currency when localCurrency is true
		/// </summary>
		public CurrencyForm(Form parentForm, bool localCurrency)
		{
			InitializeComponents();
			InitMediator(parentForm);
			// Starts a new currency at rate 1; a true localCurrency disables the rate.
			mediator.Init(localCurrency);
		}

		/// <summary>
		/// Modify a currency
		/// </summary>
		public CurrencyForm(Form parentForm, int currencyId)
		{
			InitializeComponents();
			InitMediator(parentForm);
			// Fills the fields from the stored currency with this id.
			mediator.Init(currencyId);
		}

		/// <summary>
		/// Must run after InitializeComponents, since it hands the created controls to a new
		/// mediator; each Register call must come before mediator.Init.
		/// </summary>
		public void InitMediator(Form parentForm)
		{
			mediator = new CurrencyMediator();
			mediator.RegisterFormCurrency(this);
			mediator.RegisterParentForm(parentForm);
			mediator.RegisterInputPanel(inputPanel);
			mediator.RegisterLabelCode(labelCode);
			mediator.RegisterTextBoxCode(textBoxCode);
			mediator.RegisterLabelName(labelName);
			mediator.RegisterTextBoxName(textBoxName);
			mediator.RegisterLabelRate(labelRate);
			mediator.RegisterNumericTextBoxRate(numericTextBoxRate);
			mediator.RegisterCancelButton(cancelButton);
			mediator.RegisterPanelCurrency(panelCurrency);
		}

		/// <summary>
		/// Initializes the components
		/// </summary>
		private void InitializeComponents()
		{
			this.mainMenu = new MainMenu();
			this.inputPanel = new InputPanel();
			this.labelCode = new Label();
			this.textBoxCode = new TextBox();
			this.labelName = new Label();
			this.textBoxName = new TextBox();
			this.labelRate = new Label();
			this.numericTextBoxRate = new NumericTextBox();
			this.cancelButton = new CancelButton();
			this.panelCurrency = new Panel();

			this.labelCode.Text = "Code:";
			// A currency code holds at most three characters.
			this.textBoxCode.MaxLength = 3;
			this.labelName.Text = "Name:";
			this.textBoxName.MaxLength = 50;
			this.labelRate.Text = "Rate:";
			this.numericTextBoxRate.Format = new NumberFormat();

			this.cancelButton.Click += new EventHandler(buttonCancel_Click);
			inputPanel.EnabledChanged += new EventHandler(inputPanel_EnabledChanged);

			// Every control sits in panelCurrency, which the mediator resizes to the visible
			// desktop.
			this.cancelButton.Parent = this.panelCurrency;
			this.labelCode.Parent = this.panelCurrency;
			this.textBoxCode.Parent = this.panelCurrency;
			this.labelName.Parent = this.panelCurrency;
			this.textBoxName.Parent = this.panelCurrency;
			this.labelRate.Parent = this.panelCurrency;
			this.numericTextBoxRate.Parent = this.panelCurrency;
			this.panelCurrency.Parent = this;

			this.Menu = this.mainMenu;
			this.Closing += new CancelEventHandler(CurrencyForm_Closing);
			this.Closed += new EventHandler(CurrencyForm_Closed);
			this.Activated += new EventHandler(CurrencyForm_Activated);
			this.GotFocus += new EventHandler(CurrencyForm_GotFocus);
		}

		protected override void Dispose(bool disposing)
		{
			this.labelCode.Dispose();
			this.textBoxCode.Dispose();
			this.labelName.Dispose();
			this.textBoxName.Dispose();
			this.labelRate.Dispose();
			this.numericTextBoxRate.Dispose();
			this.cancelButton.Dispose();
			this.panelCurrency.Dispose();
			inputPanel.Dispose();

			base.Dispose(disposing);
		}

		private void CurrencyForm_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// Runs on every close, including one started by Quit; the mediator's flags decide
				// whether anything is stored.
				mediator.SaveAndQuit();
			}
			catch (Exception ex)
			{
				// A failed save keeps the form open with the values intact, so they can be
				// corrected; the cancel button is hidden while the error box shows.
				e.Cancel = true;

				cancelButton.Visible = false;
				ErrorMessageBox.Show(ex);
				cancelButton.Visible = true;
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			try
			{
				// Quit sets the no-save flag before closing, so the Closing handler that follows
				// stores nothing.
				mediator.Quit();
			}
			catch (Exception)
			{
			}
		}

		private void CurrencyForm_Closed(object sender, EventArgs e)
		{
			try
			{
				// Errors are ignored so that finishing the close never raises.
				mediator.BringParentFormToFront();
			}
			catch (Exception)
			{
			}
		}

		private void CurrencyForm_Activated(object sender, EventArgs e)
		{
			try
			{
				// Lays out the controls again only if the screen changed since the last layout.
				mediator.Activate();
			}
			catch (Exception ex)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(ex);
				cancelButton.Visible = true;
			}
		}

		private void CurrencyForm_GotFocus(object sender, EventArgs e)
		{
			try
			{
				mediator.GotFocus();
			}
			catch (Exception ex)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(ex);
				cancelButton.Visible = true;
			}
		}

		private void inputPanel_EnabledChanged(object sender, EventArgs e)
		{
			try
			{
				// Showing or hiding the input panel changes the visible desktop, so the panel is
				// resized as on focus.
				mediator.GotFocus();
			}
			catch (Exception ex)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(ex);
				cancelButton.Visible = true;
			}
		}
	}
}
