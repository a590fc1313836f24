/*
 * Hosts the options screen as a tab control. The General page holds display check boxes, and the
 * QIF page holds an export check box and import and export culture choosers. The constructor
 * builds the controls, registers each one with an OptionsMediator and calls its Init with the
 * requested page index, so all behaviour sits in the mediator and the handlers here only forward
 * to it. Closing the form calls SaveAndQuit; if that throws, the close is cancelled and the error
 * is shown. Each page has its own cancel button, and both raise the same handler.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class OptionsForm : Form
	{
		private System.Windows.Forms.TabControl tabControlOptions;
		private System.Windows.Forms.TabPage tabPageGeneral;
		private System.Windows.Forms.TabPage tabPageQif;
		private System.Windows.Forms.CheckBox checkBoxShowAmountsInLocalCurrency;
		private System.Windows.Forms.CheckBox checkBoxShowAccountsAsIcons;
		private System.Windows.Forms.CheckBox checkBoxAllowCrossProfileTransfers;
		private System.Windows.Forms.CheckBox checkBoxExportAmountsInLocalCurrency;
		private System.Windows.Forms.Label labelImportCulture;
		private System.Windows.Forms.ComboBox comboBoxImportCulture;
		private System.Windows.Forms.Label labelExportCulture;
		private System.Windows.Forms.ComboBox comboBoxExportCulture;
		private System.Windows.Forms.MainMenu mainMenu;
		private InputPanel inputPanel;
		private CancelButton cancelButtonGeneral;
		private CancelButton cancelButtonQif;
		private System.Windows.Forms.Panel panelOptions;

		/// <summary>
		/// Receives every control before Init runs and serves all the event handlers for the life
		/// of the window.
		/// </summary>
		private OptionsMediator mediator;

		/// <summary>
		/// pageIndex goes unchanged to the mediator's Init; this form never reads it.
		/// </summary>
		public OptionsForm(Form parentForm, int pageIndex)
		{
			this.InitializeComponents();

			this.mediator = new OptionsMediator();
			this.mediator.RegisterFormOptions(this);
			this.mediator.RegisterParentForm(parentForm);
			this.mediator.RegisterCheckBoxShowAmountsInLocalCurrency(this.checkBoxShowAmountsInLocalCurrency);
			this.mediator.RegisterCheckBoxShowAccountsAsIcons(this.checkBoxShowAccountsAsIcons);
			this.mediator.RegisterCheckBoxAllowCrossProfileTransfers(this.checkBoxAllowCrossProfileTransfers);
			this.mediator.RegisterCancelButtonGeneral(this.cancelButtonGeneral);
			this.mediator.RegisterCancelButtonQif(this.cancelButtonQif);
			this.mediator.RegisterTabControlOptions(this.tabControlOptions);
			this.mediator.RegisterTabPageGeneral(this.tabPageGeneral);
			this.mediator.RegisterTabPageQif(this.tabPageQif);
			this.mediator.RegisterInputPanel(this.inputPanel);
			this.mediator.RegisterCheckBoxExportAmountsInLocalCurrency(this.checkBoxExportAmountsInLocalCurrency);
			this.mediator.RegisterLabelImportCulture(this.labelImportCulture);
			this.mediator.RegisterComboBoxImportCulture(this.comboBoxImportCulture);
			this.mediator.RegisterLabelExportCulture(this.labelExportCulture);
			this.mediator.RegisterComboBoxExportCulture(this.comboBoxExportCulture);
			this.mediator.RegisterPanelOptions(this.panelOptions);

			// Called only after every control has been registered with the mediator.
			this.mediator.Init(pageIndex);
		}

		private void InitializeComponents()
		{
			this.tabControlOptions = new TabControl();
			this.tabPageGeneral = new TabPage();
			this.tabPageQif = new TabPage();
			this.checkBoxShowAmountsInLocalCurrency = new CheckBox();
			this.checkBoxShowAccountsAsIcons = new CheckBox();
			this.checkBoxAllowCrossProfileTransfers = new CheckBox();
			this.checkBoxExportAmountsInLocalCurrency = new CheckBox();
			this.labelImportCulture = new Label();
			this.comboBoxImportCulture = new ComboBox();
			this.labelExportCulture = new Label();
			this.comboBoxExportCulture = new ComboBox();
			this.mainMenu = new MainMenu();
			this.inputPanel = new InputPanel();
			this.cancelButtonGeneral = new CancelButton();
			this.cancelButtonQif = new CancelButton();
			this.panelOptions = new Panel();
			// Both pages get a cancel button of their own, and both are wired to
			// buttonCancel_Click.
			this.tabControlOptions.Controls.Add(this.tabPageGeneral);
			this.tabControlOptions.Controls.Add(this.tabPageQif);
			this.cancelButtonGeneral.Parent = this.tabPageGeneral;
			this.checkBoxShowAmountsInLocalCurrency.Parent = this.tabPageGeneral;
			this.checkBoxShowAccountsAsIcons.Parent = this.tabPageGeneral;
			this.checkBoxAllowCrossProfileTransfers.Parent = this.tabPageGeneral;
			this.tabPageGeneral.Text = "General";
			this.checkBoxShowAmountsInLocalCurrency.Text = "Show amounts in local currency";
			this.checkBoxShowAccountsAsIcons.Text = "Show accounts as icons";
			this.checkBoxAllowCrossProfileTransfers.Text = "Allow cross profile transfers";
			this.cancelButtonQif.Parent = this.tabPageQif;
			this.checkBoxExportAmountsInLocalCurrency.Parent = this.tabPageQif;
			this.labelImportCulture.Parent = this.tabPageQif;
			this.comboBoxImportCulture.Parent = this.tabPageQif;
			this.labelExportCulture.Parent = this.tabPageQif;
			this.comboBoxExportCulture.Parent = this.tabPageQif;
			this.tabPageQif.Text = "QIF";
			this.checkBoxExportAmountsInLocalCurrency.Text = "Export amounts in local currency";
			this.labelImportCulture.Text = "Import culture:";
			this.labelExportCulture.Text = "Export culture:";
			this.cancelButtonGeneral.Click += new System.EventHandler(this.buttonCancel_Click);
			this.cancelButtonQif.Click += new System.EventHandler(this.buttonCancel_Click);
			// Showing or hiding the input panel leads to the same mediator call as gaining focus,
			// through inputPanel_EnabledChanged.
			this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
			// The tab control sits inside panelOptions, which in turn is parented to the form.
			this.tabControlOptions.Parent = this.panelOptions;
			this.panelOptions.Parent = this;
			this.Menu = this.mainMenu;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OptionsForm_Closing);
			this.GotFocus += new System.EventHandler(this.OptionsForm_GotFocus);
			this.Closed += new System.EventHandler(this.OptionsForm_Closed);
			this.Activated += new System.EventHandler(this.OptionsForm_Activated);
		}

		/// <summary>
		/// Disposes the controls before their containers: check boxes, labels, combo boxes and
		/// buttons first, then the tab pages, the tab control and the panel, and the input panel
		/// last.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			this.checkBoxShowAmountsInLocalCurrency.Dispose();
			this.checkBoxShowAccountsAsIcons.Dispose();
			this.checkBoxAllowCrossProfileTransfers.Dispose();
			this.checkBoxExportAmountsInLocalCurrency.Dispose();
			this.labelImportCulture.Dispose();
			this.comboBoxImportCulture.Dispose();
			this.labelExportCulture.Dispose();
			this.comboBoxExportCulture.Dispose();
			this.cancelButtonGeneral.Dispose();
			this.cancelButtonQif.Dispose();
			this.tabPageGeneral.Dispose();
			this.tabPageQif.Dispose();
			this.tabControlOptions.Dispose();
			this.panelOptions.Dispose();
			this.inputPanel.Dispose();

			base.Dispose(disposing);
		}

		private void OptionsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// Saving happens as part of closing. On an exception, e.Cancel keeps the form
				// open, and both cancel buttons are hidden while the error is shown and made
				// visible again afterwards.
				this.mediator.SaveAndQuit();
			}
			catch (Exception ex)
			{
				e.Cancel = true;
				this.cancelButtonGeneral.Visible = false;
				this.cancelButtonQif.Visible = false;
				ErrorMessageBox.Show(ex);
				this.cancelButtonGeneral.Visible = true;
				this.cancelButtonQif.Visible = true;
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			try
			{
				// Both cancel buttons end up here. Exceptions from Quit are ignored, so pressing
				// cancel shows no error.
				this.mediator.Quit();
			}
			catch (Exception)
			{
				// No actions needed
			}
		}

		private void OptionsForm_Closed(object sender, EventArgs e)
		{
			try
			{
				// Exceptions while raising the parent are ignored, so they do not surface while
				// the form closes.
				this.mediator.BringParentFormToFront();
			}
			catch (Exception)
			{
				// No actions needed
			}
		}

		/// <summary>
		/// This handler and inputPanel_EnabledChanged make the same mediator call and handle errors
		/// the same way.
		/// </summary>
		private void OptionsForm_GotFocus(object sender, EventArgs e)
		{
			try
			{
				this.mediator.GotFocus();
			}
			catch (Exception ex)
			{
				this.cancelButtonGeneral.Visible = false;
				this.cancelButtonQif.Visible = false;
				ErrorMessageBox.Show(ex);
				this.cancelButtonGeneral.Visible = true;
				this.cancelButtonQif.Visible = true;
			}
		}

		/// <summary>
		/// Runs whenever the input panel's Enabled state changes, that is, when the keyboard is
		/// shown or hidden.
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
				this.cancelButtonQif.Visible = false;
				ErrorMessageBox.Show(ex);
				this.cancelButtonGeneral.Visible = true;
				this.cancelButtonQif.Visible = true;
			}
		}

		/// <summary>
		/// Forwards activation to the mediator's Activate. As in the other handlers, an error is
		/// shown with both cancel buttons hidden, and the form stays open.
		/// </summary>
		private void OptionsForm_Activated(object sender, EventArgs e)
		{
			try
			{
				this.mediator.Activate();
			}
			catch (Exception ex)
			{
				this.cancelButtonGeneral.Visible = false;
				this.cancelButtonQif.Visible = false;
				ErrorMessageBox.Show(ex);
				this.cancelButtonGeneral.Visible = true;
				this.cancelButtonQif.Visible = true;
			}
		}
	}
}
