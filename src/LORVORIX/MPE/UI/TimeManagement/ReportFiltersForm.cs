/*
 * Builds the report filter form, hands each control to a ReportFiltersMediator and forwards the
 * form's events to it. Closing the form asks the mediator to show the report, and the cancel
 * button asks it to quit. An error during the close cancels it and is shown, leaving the form open
 * so the filters can be changed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class ReportFiltersForm : Form
	{
		private MainMenu mainMenu;
		private InputPanel inputPanel;
		private CancelButton cancelButton;
		private Label labelReport;
		private ComboBox comboBoxReport;
		private Label labelFromDate;
		private DateTimePicker dateTimePickerFromDate;
		private Label labelToDate;
		private DateTimePicker dateTimePickerToDate;
		private Label labelProject;
		private ComboBox comboBoxProject;
		private Label labelTask;
		private ComboBox comboBoxTask;
		private Panel panelReportFilters;

		private ReportFiltersMediator mediator;

		public ReportFiltersForm(Form parentForm)
		{
			// Controls are created before being registered, and Init runs once all are registered,
			// since it works on them.
			InitializeComponents();

			mediator = new ReportFiltersMediator();
			mediator.RegisterFormReportFilters(this);
			mediator.RegisterParentForm(parentForm);
			mediator.RegisterInputPanel(inputPanel);
			mediator.RegisterCancelButton(cancelButton);
			mediator.RegisterLabelReport(labelReport);
			mediator.RegisterComboBoxReport(comboBoxReport);
			mediator.RegisterLabelFromDate(labelFromDate);
			mediator.RegisterDateTimePickerFromDate(dateTimePickerFromDate);
			mediator.RegisterLabelToDate(labelToDate);
			mediator.RegisterDateTimePickerToDate(dateTimePickerToDate);
			mediator.RegisterLabelProject(labelProject);
			mediator.RegisterComboBoxProject(comboBoxProject);
			mediator.RegisterLabelTask(labelTask);
			mediator.RegisterComboBoxTask(comboBoxTask);
			mediator.RegisterPanelReportFilters(panelReportFilters);

			mediator.Init();
		}

		private void InitializeComponents()
		{
			mainMenu = new MainMenu();
			inputPanel = new InputPanel();
			cancelButton = new CancelButton();
			labelReport = new Label();
			comboBoxReport = new ComboBox();
			labelFromDate = new Label();
			dateTimePickerFromDate = new DateTimePicker();
			labelToDate = new Label();
			dateTimePickerToDate = new DateTimePicker();
			labelProject = new Label();
			comboBoxProject = new ComboBox();
			labelTask = new Label();
			comboBoxTask = new ComboBox();
			panelReportFilters = new Panel();
			//
			// labels
			//
			labelReport.Text = "Report:";
			labelFromDate.Text = "From:";
			labelToDate.Text = "To:";
			labelProject.Text = "Project:";
			labelTask.Text = "Task:";
			//
			// comboBoxes
			//
			comboBoxReport.Items.Add("Activity");
			comboBoxReport.Items.Add("Income");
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
			// panelReportFilters
			//
			cancelButton.Parent = panelReportFilters;
			labelReport.Parent = panelReportFilters;
			comboBoxReport.Parent = panelReportFilters;
			labelFromDate.Parent = panelReportFilters;
			dateTimePickerFromDate.Parent = panelReportFilters;
			labelToDate.Parent = panelReportFilters;
			dateTimePickerToDate.Parent = panelReportFilters;
			labelProject.Parent = panelReportFilters;
			comboBoxProject.Parent = panelReportFilters;
			labelTask.Parent = panelReportFilters;
			comboBoxTask.Parent = panelReportFilters;
			panelReportFilters.Parent = this;
			//
			// ReportFiltersForm
			//
			Menu = mainMenu;
			// Closing is where the report is shown and may cancel the close; Closed returns focus
			// to the parent; Activated redoes the layout.
			Closing += new CancelEventHandler(ReportFiltersForm_Closing);
			Closed += new EventHandler(ReportFiltersForm_Closed);
			Activated += new EventHandler(ReportFiltersForm_Activated);
		}

		/// <summary>
		/// The input panel is disposed along with the controls since this form created it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			cancelButton.Dispose();
			labelReport.Dispose();
			comboBoxReport.Dispose();
			labelFromDate.Dispose();
			dateTimePickerFromDate.Dispose();
			labelToDate.Dispose();
			dateTimePickerToDate.Dispose();
			labelProject.Dispose();
			comboBoxProject.Dispose();
			labelTask.Dispose();
			comboBoxTask.Dispose();
			panelReportFilters.Dispose();
			inputPanel.Dispose();

			base.Dispose(disposing);
		}

		private void ReportFiltersForm_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// ShowReport gets the event arguments, so it can itself cancel the close.
				mediator.ShowReport(e);
			}
			catch (Exception error)
			{
				// A failure keeps the form open with the filters as they were.
				e.Cancel = true;
				// The cancel button stays hidden only while the error box is shown.
				cancelButton.Visible = false;
				ErrorMessageBox.Show(error);
				cancelButton.Visible = true;
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			try
			{
				// Exceptions from Quit are swallowed, so pressing cancel never shows an error.
				mediator.Quit();
			}
			catch (Exception)
			{}
		}

		private void ReportFiltersForm_Activated(object sender, EventArgs e)
		{
			try
			{
				// A layout error is shown, but the form stays as it is.
				mediator.Activate();
			}
			catch (Exception error)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(error);
				cancelButton.Visible = true;
			}
		}

		private void ReportFiltersForm_Closed(object sender, EventArgs e)
		{
			try
			{
				// Errors when raising the parent form are ignored once this form has closed.
				mediator.BringParentFormToFront();
			}
			catch (Exception)
			{}
		}
	}
}
