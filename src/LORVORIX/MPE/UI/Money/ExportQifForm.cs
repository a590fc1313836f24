/*
 * Dialog that exports one account's transactions for a date range to a QIF file, with an
 * ExportQifMediator doing the work. The constructor builds the controls, registers each one with
 * the mediator and calls Init last, because Init lays out and fills them. Closing the form runs
 * the export through ExportAndQuit, and a failure cancels the close and shows the error; the
 * cancel button calls Quit instead, which closes without exporting. The Browse menu item fills the
 * file box from a save dialog, and activation, focus and input panel changes go to the mediator
 * for layout.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class ExportQifForm : Form
	{
		private MainMenu mainMenu;
		private InputPanel inputPanel;
		private CancelButton cancelButton;
		private Label labelAccount;
		private ComboBox comboBoxAccount;
		private Label labelFrom;
		/// <summary>
		/// The program's own DateTimePicker from the UI namespace; Mode is not set here, so Value
		/// keeps the time of day.
		/// </summary>
		private DateTimePicker dateTimePickerFrom;
		private Label labelTo;
		private DateTimePicker dateTimePickerTo;
		private Label labelFile;
		private TextBox textBoxFile;
		private MenuItem menuItemBrowse;
		private SaveFileDialog saveFileDialog;
		private Panel panelExportQif;

		private ExportQifMediator mediator;

		public ExportQifForm(Form parentForm)
		{
			this.InitializeComponents();
			this.mediator = new ExportQifMediator();
			this.mediator.RegisterFormExportQif(this);
			this.mediator.RegisterParentForm(parentForm);
			this.mediator.RegisterInputPanel(this.inputPanel);
			this.mediator.RegisterCancelButton(this.cancelButton);
			this.mediator.RegisterLabelAccount(this.labelAccount);
			this.mediator.RegisterComboBoxAccount(this.comboBoxAccount);
			this.mediator.RegisterLabelFrom(this.labelFrom);
			this.mediator.RegisterDateTimePickerFrom(this.dateTimePickerFrom);
			this.mediator.RegisterLabelTo(this.labelTo);
			this.mediator.RegisterDateTimePickerTo(this.dateTimePickerTo);
			this.mediator.RegisterLabelFile(this.labelFile);
			this.mediator.RegisterTextBoxFile(this.textBoxFile);
			this.mediator.RegisterSaveFileDialog(this.saveFileDialog);
			this.mediator.RegisterPanelExportQif(this.panelExportQif);
			// Must come after every Register call.
			this.mediator.Init();
		}

		private void InitializeComponents()
		{
			this.mainMenu = new MainMenu();
			this.inputPanel = new InputPanel();
			this.cancelButton = new CancelButton();
			this.labelAccount = new Label();
			this.comboBoxAccount = new ComboBox();
			this.labelFrom = new Label();
			this.dateTimePickerFrom = new DateTimePicker();
			this.labelTo = new Label();
			this.dateTimePickerTo = new DateTimePicker();
			this.labelFile = new Label();
			this.textBoxFile = new TextBox();
			this.menuItemBrowse = new MenuItem();
			this.saveFileDialog = new SaveFileDialog();
			this.panelExportQif = new Panel();

			this.labelAccount.Text = "Account:";
			this.labelFrom.Text = "From:";
			// Short format shows the date only.
			this.dateTimePickerFrom.Format = DateTimePickerFormat.Short;
			this.labelTo.Text = "To:";
			this.dateTimePickerTo.Format = DateTimePickerFormat.Short;
			this.labelFile.Text = "File:";
			// Browse is the only menu item.
			this.mainMenu.MenuItems.Add(this.menuItemBrowse);
			this.menuItemBrowse.Text = "Browse...";
			this.menuItemBrowse.Click += new EventHandler(this.menuItemBrowse_Click);
			this.cancelButton.Click += new EventHandler(this.buttonCancel_Click);
			// Input panel changes share the focus handler, since both resize the content panel to
			// the visible desktop.
			this.inputPanel.EnabledChanged += new EventHandler(this.ExportQifForm_GotFocus);

			this.cancelButton.Parent = this.panelExportQif;
			this.labelAccount.Parent = this.panelExportQif;
			this.comboBoxAccount.Parent = this.panelExportQif;
			this.labelFrom.Parent = this.panelExportQif;
			this.dateTimePickerFrom.Parent = this.panelExportQif;
			this.labelTo.Parent = this.panelExportQif;
			this.dateTimePickerTo.Parent = this.panelExportQif;
			this.labelFile.Parent = this.panelExportQif;
			this.textBoxFile.Parent = this.panelExportQif;
			this.panelExportQif.Parent = this;

			this.Menu = this.mainMenu;
			this.Closing += new CancelEventHandler(this.ExportQifForm_Closing);
			this.Closed += new EventHandler(this.ExportQifForm_Closed);
			this.Activated += new EventHandler(this.ExportQifForm_Activated);
			this.GotFocus += new EventHandler(this.ExportQifForm_GotFocus);
		}

		protected override void Dispose(bool disposing)
		{
			this.cancelButton.Dispose();
			this.labelAccount.Dispose();
			this.comboBoxAccount.Dispose();
			this.labelFrom.Dispose();
			this.dateTimePickerFrom.Dispose();
			this.labelTo.Dispose();
			this.dateTimePickerTo.Dispose();
			this.labelFile.Dispose();
			this.textBoxFile.Dispose();
			this.panelExportQif.Dispose();
			this.inputPanel.Dispose();
			base.Dispose(disposing);
		}

		private void ExportQifForm_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// Runs on every close; the mediator skips the export after Quit or after a
				// finished export.
				this.mediator.ExportAndQuit();
			}
			catch (Exception exception)
			{
				// A failed export keeps the dialog open with its values intact; the cancel button
				// is hidden while the error box shows.
				e.Cancel = true;
				this.cancelButton.Visible = false;
				ErrorMessageBox.Show(exception);
				this.cancelButton.Visible = true;
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			try
			{
				// Sets the no-export flag before closing, so the Closing that follows does
				// nothing.
				this.mediator.Quit();
			}
			catch (Exception)
			{
			}
		}

		private void menuItemBrowse_Click(object sender, EventArgs e)
		{
			try
			{
				// Errors from the file dialog are shown, and the form stays open.
				this.mediator.Browse();
			}
			catch (Exception exception)
			{
				this.cancelButton.Visible = false;
				ErrorMessageBox.Show(exception);
				this.cancelButton.Visible = true;
			}
		}

		private void ExportQifForm_Activated(object sender, EventArgs e)
		{
			try
			{
				this.mediator.Activate();
			}
			catch (Exception exception)
			{
				this.cancelButton.Visible = false;
				ErrorMessageBox.Show(exception);
				this.cancelButton.Visible = true;
			}
		}

		private void ExportQifForm_Closed(object sender, EventArgs e)
		{
			try
			{
				// Any failure in raising the parent form is ignored.
				this.mediator.BringParentFormToFront();
			}
			catch (Exception)
			{
			}
		}

		private void ExportQifForm_GotFocus(object sender, EventArgs e)
		{
			try
			{
				this.mediator.GotFocus();
			}
			catch (Exception exception)
			{
				this.cancelButton.Visible = false;
				ErrorMessageBox.Show(exception);
				this.cancelButton.Visible = true;
			}
		}
	}
}
