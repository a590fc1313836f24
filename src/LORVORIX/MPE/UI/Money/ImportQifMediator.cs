/*
 * Carries the logic of the QIF import screen for its form, which passes in each control through
 * the Register methods before calling Init. Init lays out the controls and loads the profile list,
 * and Browse fills the path from a file dialog. ImportAndQuit runs while the form closes: it
 * imports the file into the chosen profile and passes the resulting account to AccountNotifier.
 * Two flags steer that step: dontImport, set by Quit, skips it, and importing stops a second run
 * once one has succeeded.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
	public class ImportQifMediator
	{
		private Form formImportQif;
		private Form parentForm;
		private InputPanel inputPanel;
		private CancelButton cancelButton;
		private Label labelProfile;
		private ComboBox comboBoxProfile;
		private Label labelFile;
		private TextBox textBoxFile;
		private OpenFileDialog openFileDialog;
		private Panel panelImportQif;
		/// <summary>
		/// Holds profile ids in the same order as the combo box items, so a combo index also
		/// indexes this list.
		/// </summary>
		private ArrayList profileIds = new ArrayList();
		private bool dontImport = false;
		private bool importing = false;
		private Screen currentScreen;

		public ImportQifMediator()
		{
		}

		public void Init()
		{
			this.Activate();
			this.openFileDialog.Filter = "Qif file (*.qif)|*.qif";
			DataTable dataTable = ProfileMapper.LoadSelectorList().Tables[0];
			for (int i = 0; i < dataTable.Rows.Count; i++)
			{
				this.comboBoxProfile.Items.Add(dataTable.Rows[i]["Name"]);
				this.profileIds.Add(dataTable.Rows[i]["Id"]);
			}
			// With no profiles, the combo box is left with no selection.
			if (this.profileIds.Count > 0)
			{
				this.comboBoxProfile.SelectedIndex = 0;
			}
		}

		public void Browse()
		{
			if (this.openFileDialog.ShowDialog() == DialogResult.OK)
			{
				this.textBoxFile.Text = this.openFileDialog.FileName;
			}
		}

		// Imports the file into the account that it names, in the chosen profile
		public void ImportAndQuit()
		{
			// After a successful import, importing stays true, so a repeated Closing does not
			// import the file twice. A failure resets it so the user can try again.
			if (!this.dontImport && !this.importing)
			{
				this.importing = true;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				try
				{
					// The selected combo index picks the matching id from profileIds. Any
					// exception from here goes on to the form, which cancels its close.
					Account account = TransactionMapper.ImportQif((int) this.profileIds[this.comboBoxProfile.SelectedIndex], this.textBoxFile.Text);
					AccountNotifier.Insert(account);
					if (this.inputPanel.Enabled)
					{
						this.inputPanel.Enabled = false;
					}
				}
				catch (Exception e)
				{
					this.importing = false;
					throw e;
				}
				finally
				{
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				}
			}
		}

		public void Quit()
		{
			// Set before Close because Close raises Closing, which calls ImportAndQuit; this flag
			// makes that call do nothing.
			this.dontImport = true;
			if (this.inputPanel.Enabled)
			{
				this.inputPanel.Enabled = false;
			}
			this.formImportQif.Close();
		}

		public void BringParentFormToFront()
		{
			this.parentForm.BringToFront();
		}

		public void Activate()
		{
			Screen screen = Screen.Current;
			if (this.currentScreen == null || !this.currentScreen.Equals(screen))
			{
				this.labelProfile.Bounds = new Rectangle(4, 4, 70, 16);
				// Widths follow the screen width: for a width of 240 the combo box is 138 wide,
				// the text box 162, and the cancel button starts at x 216.
				this.comboBoxProfile.Bounds = new Rectangle(74, 2, screen.Bounds.Width - 102, 21);
				this.labelFile.Bounds = new Rectangle(4, 26, 70, 16);
				this.textBoxFile.Bounds = new Rectangle(74, 24, screen.Bounds.Width - 78, 20);
				this.cancelButton.Bounds = new Rectangle(screen.Bounds.Width - 24, 0, 21, 21);
				this.currentScreen = screen;
			}
		}

		public void GotFocus()
		{
			Rectangle visibleDesktop = Screen.Current.GetVisibleDesktop(this.inputPanel);
			// The panel takes the rectangle GetVisibleDesktop returns for the current input panel,
			// plus one pixel of height.
			this.panelImportQif.Bounds = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 1);
		}

		public void RegisterFormImportQif(Form formImportQif)
		{
			this.formImportQif = formImportQif;
		}

		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		public void RegisterCancelButton(CancelButton cancelButton)
		{
			this.cancelButton = cancelButton;
		}

		public void RegisterLabelProfile(Label labelProfile)
		{
			this.labelProfile = labelProfile;
		}

		public void RegisterComboBoxProfile(ComboBox comboBoxProfile)
		{
			this.comboBoxProfile = comboBoxProfile;
		}

		public void RegisterLabelFile(Label labelFile)
		{
			this.labelFile = labelFile;
		}

		public void RegisterTextBoxFile(TextBox textBoxFile)
		{
			this.textBoxFile = textBoxFile;
		}

		public void RegisterOpenFileDialog(OpenFileDialog openFileDialog)
		{
			this.openFileDialog = openFileDialog;
		}

		public void RegisterPanelImportQif(Panel panelImportQif)
		{
			this.panelImportQif = panelImportQif;
		}
	}
}
