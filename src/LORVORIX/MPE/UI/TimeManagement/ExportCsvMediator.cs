/*
 * Lays out the export form's controls and runs its export. Init lays out first, sets the dates to
 * the current month and fills the project and task combos through ReportFiltersMediator; Activate
 * redoes the layout when the screen changes. ExportAndQuit, called while the form closes, asks for
 * a file name and has EntryMapper write the chosen entries as CSV. Quit sets a flag before closing
 * so that this close exports nothing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.DataMapper;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class ExportCsvMediator
	{
		private Form formExportCsv;
		private Form parentForm;
		private InputPanel inputPanel;
		private CancelButton cancelButton;
		private Label labelFromDate;
		private DateTimePicker dateTimePickerFromDate;
		private Label labelToDate;
		private DateTimePicker dateTimePickerToDate;
		private Label labelProject;
		private ComboBox comboBoxProject;
		private Label labelTask;
		private ComboBox comboBoxTask;
		private CheckBox checkBoxRecordingEntries;
		private SaveFileDialog saveFileDialog;
		private Panel panelExport;

		/// <summary>
		/// ExportAndQuit reads these lists at the combos' SelectedIndex, so each must line up with
		/// its combo item for item.
		/// </summary>
		private ArrayList projectIds;
		private ArrayList taskIds;
		/// <summary>
		/// Set only by Quit; once set, closing never exports.
		/// </summary>
		private bool dontExport = false;
		private Screen currentScreen;

		public ExportCsvMediator()
		{
			projectIds = new ArrayList();
			taskIds = new ArrayList();
		}

		public void Init()
		{
			Activate();

			DateTime today = DateTime.Today;
			// DaysInMonth gives the last day, so a 30-day month is preset from day 1 to day 30.
			dateTimePickerFromDate.Value = new DateTime(today.Year, today.Month, 1);
			dateTimePickerToDate.Value = new DateTime(today.Year, today.Month, DateTime.DaysInMonth(today.Year, today.Month));
			ReportFiltersMediator.InitProjects(comboBoxProject, projectIds);
			ReportFiltersMediator.InitTasks(comboBoxTask, taskIds);

			saveFileDialog.FileName = "entries1";
			saveFileDialog.Filter = "CSV file (*.csv)|*.csv";
		}

		public void ExportAndQuit(CancelEventArgs e)
		{
			if (!dontExport)
			{
				if (inputPanel.Enabled)
				{
					// The input panel is turned off before the save dialog opens.
					inputPanel.Enabled = false;
				}

				if (saveFileDialog.ShowDialog() != DialogResult.OK)
				{
					// Dismissing the save dialog cancels the close, so the form stays open with
					// its choices.
					e.Cancel = true;
					return;
				}

				// The finally block restores the cursor even when the export throws; the exception
				// itself reaches the form's Closing handler.
				Cursor.Current = Cursors.WaitCursor;
				try
				{
					EntryMapper.ExportCsv(dateTimePickerFromDate.Value, dateTimePickerToDate.Value,
						(int)projectIds[comboBoxProject.SelectedIndex], (int)taskIds[comboBoxTask.SelectedIndex],
						checkBoxRecordingEntries.Checked, saveFileDialog.FileName);
				}
				finally
				{
					Cursor.Current = Cursors.Default;
				}
			}
		}

		public void Quit()
		{
			// The flag must be set before Close, because Close raises Closing, which calls
			// ExportAndQuit.
			dontExport = true;
			if (inputPanel.Enabled)
			{
				inputPanel.Enabled = false;
			}
			formExportCsv.Close();
		}

		public void Activate()
		{
			Screen newScreen = Screen.Current;
			if (currentScreen == null || !currentScreen.Equals(newScreen))
			{
				// Labels and pickers have fixed places; the combos and check box stretch with the
				// screen width, so at 240 wide the combos are 162 wide and the cancel button sits
				// at x 216.
				int width = newScreen.Bounds.Width;
				labelFromDate.Bounds = new Rectangle(4, 4, 70, 16);
				dateTimePickerFromDate.Bounds = new Rectangle(74, 2, 84, 20);
				labelToDate.Bounds = new Rectangle(4, 26, 70, 16);
				dateTimePickerToDate.Bounds = new Rectangle(74, 24, 84, 20);
				labelProject.Bounds = new Rectangle(4, 48, 70, 16);
				comboBoxProject.Bounds = new Rectangle(74, 46, width - 78, 21);
				labelTask.Bounds = new Rectangle(4, 70, 70, 16);
				comboBoxTask.Bounds = new Rectangle(74, 68, width - 78, 21);
				checkBoxRecordingEntries.Bounds = new Rectangle(4, 92, width - 8, 20);
				cancelButton.Bounds = new Rectangle(width - 24, 0, 21, 21);
				currentScreen = newScreen;
			}
			// The panel is resized on every activation, as the input panel can change the visible
			// desktop without the screen changing.
			Rectangle visibleDesktop = newScreen.GetVisibleDesktop(inputPanel);
			panelExport.Bounds = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 1);
		}

		public void BringParentFormToFront()
		{
			parentForm.BringToFront();
		}

		public void RegisterFormExportCsv(Form formExportCsv)
		{
			this.formExportCsv = formExportCsv;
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

		public void RegisterLabelFromDate(Label labelFromDate)
		{
			this.labelFromDate = labelFromDate;
		}

		public void RegisterDateTimePickerFromDate(DateTimePicker dateTimePickerFromDate)
		{
			this.dateTimePickerFromDate = dateTimePickerFromDate;
		}

		public void RegisterLabelToDate(Label labelToDate)
		{
			this.labelToDate = labelToDate;
		}

		public void RegisterDateTimePickerToDate(DateTimePicker dateTimePickerToDate)
		{
			this.dateTimePickerToDate = dateTimePickerToDate;
		}

		public void RegisterLabelProject(Label labelProject)
		{
			this.labelProject = labelProject;
		}

		public void RegisterComboBoxProject(ComboBox comboBoxProject)
		{
			this.comboBoxProject = comboBoxProject;
		}

		public void RegisterLabelTask(Label labelTask)
		{
			this.labelTask = labelTask;
		}

		public void RegisterComboBoxTask(ComboBox comboBoxTask)
		{
			this.comboBoxTask = comboBoxTask;
		}

		public void RegisterCheckBoxRecordingEntries(CheckBox checkBoxRecordingEntries)
		{
			this.checkBoxRecordingEntries = checkBoxRecordingEntries;
		}

		public void RegisterSaveFileDialog(SaveFileDialog saveFileDialog)
		{
			this.saveFileDialog = saveFileDialog;
		}

		public void RegisterPanelExport(Panel panelExport)
		{
			this.panelExport = panelExport;
		}
	}
}
