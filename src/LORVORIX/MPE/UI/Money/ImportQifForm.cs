/*
 * Hosts the QIF import screen: a profile chooser, a file path box, a Browse menu item and a cancel
 * button, all on one panel. The constructor builds the controls and hands each one to an
 * ImportQifMediator, then calls Init last, because Init lays out and fills controls that must
 * already be registered. Every event handler here only forwards to the mediator. Closing the form
 * is what runs the import, and the cancel button goes through the mediator's Quit, which marks the
 * import as skipped before closing. Mediator errors appear in an error box, with the cancel button
 * hidden while it shows.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class ImportQifForm : Form
	{
		private MainMenu mainMenu;
		private InputPanel inputPanel;
		private CancelButton cancelButton;
		private Label labelProfile;
		private ComboBox comboBoxProfile;
		private Label labelFile;
		private TextBox textBoxFile;
		private MenuItem menuItemBrowse;
		private OpenFileDialog openFileDialog;
		private Panel panelImportQif;

		/// <summary>
		/// Created in the constructor and used by every handler for the life of the window.
		/// </summary>
		private ImportQifMediator mediator;

		public ImportQifForm(Form parentForm)
		{
			this.InitializeComponents();
			this.mediator = new ImportQifMediator();
			this.mediator.RegisterFormImportQif(this);
			this.mediator.RegisterParentForm(parentForm);
			this.mediator.RegisterInputPanel(this.inputPanel);
			this.mediator.RegisterCancelButton(this.cancelButton);
			this.mediator.RegisterLabelProfile(this.labelProfile);
			this.mediator.RegisterComboBoxProfile(this.comboBoxProfile);
			this.mediator.RegisterLabelFile(this.labelFile);
			this.mediator.RegisterTextBoxFile(this.textBoxFile);
			this.mediator.RegisterOpenFileDialog(this.openFileDialog);
			this.mediator.RegisterPanelImportQif(this.panelImportQif);
			this.mediator.Init();
		}

		private void InitializeComponents()
		{
			this.mainMenu = new MainMenu();
			this.inputPanel = new InputPanel();
			this.cancelButton = new CancelButton();
			this.labelProfile = new Label();
			this.comboBoxProfile = new ComboBox();
			this.labelFile = new Label();
			this.textBoxFile = new TextBox();
			this.menuItemBrowse = new MenuItem();
			this.openFileDialog = new OpenFileDialog();
			this.panelImportQif = new Panel();

			this.labelProfile.Text = "Profile:";
			this.labelFile.Text = "File:";
			this.mainMenu.MenuItems.Add(this.menuItemBrowse);
			this.menuItemBrowse.Text = "Browse...";
			this.menuItemBrowse.Click += new EventHandler(this.menuItemBrowse_Click);
			this.cancelButton.Click += new EventHandler(this.buttonCancel_Click);
			// Showing or hiding the on-screen keyboard reuses the focus handler, so the panel is
			// resized to the visible desktop in both cases.
			this.inputPanel.EnabledChanged += new EventHandler(this.ImportQifForm_GotFocus);

			// The controls live on the panel, and the mediator resizes that panel to the area the
			// input panel leaves free.
			this.cancelButton.Parent = this.panelImportQif;
			this.labelProfile.Parent = this.panelImportQif;
			this.comboBoxProfile.Parent = this.panelImportQif;
			this.labelFile.Parent = this.panelImportQif;
			this.textBoxFile.Parent = this.panelImportQif;
			this.panelImportQif.Parent = this;

			this.Menu = this.mainMenu;
			this.Closing += new CancelEventHandler(this.ImportQifForm_Closing);
			this.Closed += new EventHandler(this.ImportQifForm_Closed);
			this.Activated += new EventHandler(this.ImportQifForm_Activated);
			this.GotFocus += new EventHandler(this.ImportQifForm_GotFocus);
		}

		protected override void Dispose(bool disposing)
		{
			this.cancelButton.Dispose();
			this.labelProfile.Dispose();
			this.comboBoxProfile.Dispose();
			this.labelFile.Dispose();
			this.textBoxFile.Dispose();
			this.panelImportQif.Dispose();
			this.inputPanel.Dispose();
			base.Dispose(disposing);
		}

		private void ImportQifForm_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// If the import throws, e.Cancel keeps the form open, so the user can change the
				// profile or file and close again.
				this.mediator.ImportAndQuit();
			}
			catch (Exception exception)
			{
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
				// Quit closes the form itself, which raises Closing again; any exception here is
				// dropped without a message.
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
				this.mediator.Browse();
			}
			catch (Exception exception)
			{
				this.cancelButton.Visible = false;
				ErrorMessageBox.Show(exception);
				this.cancelButton.Visible = true;
			}
		}

		private void ImportQifForm_Activated(object sender, EventArgs e)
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

		private void ImportQifForm_Closed(object sender, EventArgs e)
		{
			try
			{
				this.mediator.BringParentFormToFront();
			}
			catch (Exception)
			{
			}
		}

		private void ImportQifForm_GotFocus(object sender, EventArgs e)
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
