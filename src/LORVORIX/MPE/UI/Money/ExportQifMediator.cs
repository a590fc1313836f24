/*
 * Fills, lays out and runs the QIF export dialog whose controls are handed in through Register
 * calls, each of which must come before Init. Init loads the account list into the combo box and a
 * parallel accountIds list, so a combo index is also the index of that account's id. ExportAndQuit
 * passes the chosen id, both dates without time and the file path to TransactionMapper.ExportQif.
 * Two flags guard it: dontExport, set by Quit, and exporting, set on entry and cleared only on
 * failure.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.DataMapper;

namespace LORVORIX.MPE.UI.Money
{
	public class ExportQifMediator
	{
		private Form formExportQif;
		private Form parentForm;
		private InputPanel inputPanel;
		private CancelButton cancelButton;
		private Label labelAccount;
		private ComboBox comboBoxAccount;
		private Label labelFrom;
		private DateTimePicker dateTimePickerFrom;
		private Label labelTo;
		private DateTimePicker dateTimePickerTo;
		private Label labelFile;
		private TextBox textBoxFile;
		private SaveFileDialog saveFileDialog;
		private Panel panelExportQif;
		/// <summary>
		/// Ids in the same order as the combo box items.
		/// </summary>
		private ArrayList accountIds = new ArrayList();
		private bool dontExport = false;
		private bool exporting = false;
		private Screen currentScreen;

		public ExportQifMediator()
		{
		}

		public void Init()
		{
			this.Activate();
			// The save dialog offers only .qif files.
			this.saveFileDialog.Filter = "Qif file (*.qif)|*.qif";
			// First table of the selector list; the Name and Id columns of each row are read.
			DataTable dataTable = AccountMapper.LoadSelectorList().Tables[0];
			for (int i = 0; i < dataTable.Rows.Count; i++)
			{
				this.comboBoxAccount.Items.Add(dataTable.Rows[i]["Name"]);
				this.accountIds.Add(dataTable.Rows[i]["Id"]);
			}
			// With no accounts nothing is selected, and SelectedIndex stays -1.
			if (this.accountIds.Count > 0)
			{
				this.comboBoxAccount.SelectedIndex = 0;
			}
			// The default range runs from 1 January of the current year to today.
			this.dateTimePickerFrom.Value = new DateTime(DateTime.Today.Year, 1, 1);
			this.dateTimePickerTo.Value = DateTime.Today;
		}

		public void Browse()
		{
			// Cancelling the dialog leaves the file box unchanged.
			if (this.saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				this.textBoxFile.Text = this.saveFileDialog.FileName;
			}
		}

		// Writes the transactions of the chosen account between the two dates to the file
		public void ExportAndQuit()
		{
			if (!this.dontExport && !this.exporting)
			{
				// Left true after success, so later Closing events skip the export.
				this.exporting = true;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				try
				{
					// The combo index picks the matching id; with no account the index is -1 and
					// the lookup throws, so the close is cancelled and the error is shown.
					TransactionMapper.ExportQif((int) this.accountIds[this.comboBoxAccount.SelectedIndex],
						this.dateTimePickerFrom.Value.Date, this.dateTimePickerTo.Value.Date, this.textBoxFile.Text);
					if (this.inputPanel.Enabled)
					{
						// Hiding the input panel raises EnabledChanged, which resizes the panel
						// through GotFocus; no flag suppresses that here.
						this.inputPanel.Enabled = false;
					}
				}
				catch (Exception e)
				{
					// Cleared so the user can change the input and close again.
					this.exporting = false;
					throw e;
				}
				finally
				{
					// The cursor is restored on success and on failure alike.
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				}
			}
		}

		public void Quit()
		{
			this.dontExport = true;
			if (this.inputPanel.Enabled)
			{
				this.inputPanel.Enabled = false;
			}
			this.formExportQif.Close();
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
				this.labelAccount.Bounds = new Rectangle(4, 4, 70, 16);
				// The combo ends 28 pixels before the right edge, 4 short of the cancel button: at
				// width 240 it spans 74 to 212 and the button 216 to 237.
				this.comboBoxAccount.Bounds = new Rectangle(74, 2, screen.Bounds.Width - 102, 21);
				this.labelFrom.Bounds = new Rectangle(4, 26, 70, 16);
				this.dateTimePickerFrom.Bounds = new Rectangle(74, 24, 84, 20);
				this.labelTo.Bounds = new Rectangle(4, 48, 70, 16);
				this.dateTimePickerTo.Bounds = new Rectangle(74, 46, 84, 20);
				this.labelFile.Bounds = new Rectangle(4, 70, 70, 16);
				// The file box ends 4 pixels from the right edge.
				this.textBoxFile.Bounds = new Rectangle(74, 68, screen.Bounds.Width - 78, 20);
				this.cancelButton.Bounds = new Rectangle(screen.Bounds.Width - 24, 0, 21, 21);
				this.currentScreen = screen;
			}
		}

		public void GotFocus()
		{
			// The panel is sized to the area the input panel leaves visible, one pixel taller than
			// that area.
			Rectangle visibleDesktop = Screen.Current.GetVisibleDesktop(this.inputPanel);
			this.panelExportQif.Bounds = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 1);
		}

		public void RegisterFormExportQif(Form formExportQif)
		{
			this.formExportQif = formExportQif;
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

		public void RegisterLabelAccount(Label labelAccount)
		{
			this.labelAccount = labelAccount;
		}

		public void RegisterComboBoxAccount(ComboBox comboBoxAccount)
		{
			this.comboBoxAccount = comboBoxAccount;
		}

		public void RegisterLabelFrom(Label labelFrom)
		{
			this.labelFrom = labelFrom;
		}

		public void RegisterDateTimePickerFrom(DateTimePicker dateTimePickerFrom)
		{
			this.dateTimePickerFrom = dateTimePickerFrom;
		}

		public void RegisterLabelTo(Label labelTo)
		{
			this.labelTo = labelTo;
		}

		public void RegisterDateTimePickerTo(DateTimePicker dateTimePickerTo)
		{
			this.dateTimePickerTo = dateTimePickerTo;
		}

		public void RegisterLabelFile(Label labelFile)
		{
			this.labelFile = labelFile;
		}

		public void RegisterTextBoxFile(TextBox textBoxFile)
		{
			this.textBoxFile = textBoxFile;
		}

		public void RegisterSaveFileDialog(SaveFileDialog saveFileDialog)
		{
			this.saveFileDialog = saveFileDialog;
		}

		public void RegisterPanelExportQif(Panel panelExportQif)
		{
			this.panelExportQif = panelExportQif;
		}
	}
}
