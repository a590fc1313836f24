/*
 * Builds the CSV export form, hands each control to an ExportCsvMediator and forwards the form's
 * events to it. Closing the form asks the mediator to export, while the cancel button tells it to
 * quit first so the close that follows skips the export. An error during the close cancels it and
 * is shown, leaving the form open with its choices.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class ExportCsvForm : Form
	{
		private MainMenu mainMenu;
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

		private ExportCsvMediator mediator;

		public ExportCsvForm(Form parentForm)
		{
			// The controls must exist before they are registered, and Init must come last because
			// it lays out and fills the registered controls.
			InitializeComponents();

			mediator = new ExportCsvMediator();
			mediator.RegisterFormExportCsv(this);
			mediator.RegisterParentForm(parentForm);
			mediator.RegisterInputPanel(inputPanel);
			mediator.RegisterCancelButton(cancelButton);
			mediator.RegisterLabelFromDate(labelFromDate);
			mediator.RegisterDateTimePickerFromDate(dateTimePickerFromDate);
			mediator.RegisterLabelToDate(labelToDate);
			mediator.RegisterDateTimePickerToDate(dateTimePickerToDate);
			mediator.RegisterLabelProject(labelProject);
			mediator.RegisterComboBoxProject(comboBoxProject);
			mediator.RegisterLabelTask(labelTask);
			mediator.RegisterComboBoxTask(comboBoxTask);
			mediator.RegisterCheckBoxRecordingEntries(checkBoxRecordingEntries);
			mediator.RegisterSaveFileDialog(saveFileDialog);
			mediator.RegisterPanelExport(panelExport);

			mediator.Init();
		}

		private void InitializeComponents()
		{
			mainMenu = new MainMenu();
			inputPanel = new InputPanel();
			cancelButton = new CancelButton();
			labelFromDate = new Label();
			dateTimePickerFromDate = new DateTimePicker();
			labelToDate = new Label();
			dateTimePickerToDate = new DateTimePicker();
			labelProject = new Label();
			comboBoxProject = new ComboBox();
			labelTask = new Label();
			comboBoxTask = new ComboBox();
			checkBoxRecordingEntries = new CheckBox();
			saveFileDialog = new SaveFileDialog();
			panelExport = new Panel();
			//
			// labels
			//
			labelFromDate.Text = "From:";
			labelToDate.Text = "To:";
			labelProject.Text = "Project:";
			labelTask.Text = "Task:";
			checkBoxRecordingEntries.Text = "Include recording entries";
			//
			// dateTimePickers
			//
			dateTimePickerFromDate.Format = DateTimePickerFormat.Short;
			dateTimePickerFromDate.Mode = DateTimePickerMode.Date;
			dateTimePickerToDate.Format = DateTimePickerFormat.Short;
			dateTimePickerToDate.Mode = DateTimePickerMode.Date;
			//
			// cancelButton
			//
			cancelButton.Click += new EventHandler(buttonCancel_Click);
			//
			// panelExport
			//
			cancelButton.Parent = panelExport;
			labelFromDate.Parent = panelExport;
			dateTimePickerFromDate.Parent = panelExport;
			labelToDate.Parent = panelExport;
			dateTimePickerToDate.Parent = panelExport;
			labelProject.Parent = panelExport;
			comboBoxProject.Parent = panelExport;
			labelTask.Parent = panelExport;
			comboBoxTask.Parent = panelExport;
			checkBoxRecordingEntries.Parent = panelExport;
			panelExport.Parent = this;
			//
			// ExportCsvForm
			//
			Menu = mainMenu;
			// Closing runs the export and may cancel the close, Closed only returns focus to the
			// parent, and Activated redoes the layout.
			Closing += new CancelEventHandler(ExportCsvForm_Closing);
			Closed += new EventHandler(ExportCsvForm_Closed);
			Activated += new EventHandler(ExportCsvForm_Activated);
		}

		protected override void Dispose(bool disposing)
		{
			cancelButton.Dispose();
			labelFromDate.Dispose();
			dateTimePickerFromDate.Dispose();
			labelToDate.Dispose();
			dateTimePickerToDate.Dispose();
			labelProject.Dispose();
			comboBoxProject.Dispose();
			labelTask.Dispose();
			comboBoxTask.Dispose();
			checkBoxRecordingEntries.Dispose();
			panelExport.Dispose();
			inputPanel.Dispose();

			base.Dispose(disposing);
		}

		private void ExportCsvForm_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				mediator.ExportAndQuit(e);
			}
			catch (Exception error)
			{
				// Cancelling the close keeps the form open after a failed export, so the user can
				// fix the choices and try again.
				e.Cancel = true;
				// The cancel button is hidden while the error box is up and shown again once it is
				// dismissed.
				cancelButton.Visible = false;
				ErrorMessageBox.Show(error);
				cancelButton.Visible = true;
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			try
			{
				// Quit closes the form itself; any exception from it is swallowed.
				mediator.Quit();
			}
			catch (Exception)
			{}
		}

		private void ExportCsvForm_Activated(object sender, EventArgs e)
		{
			try
			{
				// A layout error is shown but does not close the form.
				mediator.Activate();
			}
			catch (Exception error)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(error);
				cancelButton.Visible = true;
			}
		}

		private void ExportCsvForm_Closed(object sender, EventArgs e)
		{
			try
			{
				// Errors from the parent form are ignored, the export form being already closed.
				mediator.BringParentFormToFront();
			}
			catch (Exception)
			{}
		}
	}
}
