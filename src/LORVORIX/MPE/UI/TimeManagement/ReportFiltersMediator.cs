/*
 * Mediates the report-filter form: the form registers its controls here, Init lays them out and
 * fills them, and ShowReport turns the selections into a TimeManagementReportFilters, generates
 * the HTML report and shows it in a ReportForm dialog. Every Register method must run before Init,
 * because Init, Activate and ShowReport read the registered controls. The project and task combo
 * boxes are kept in step with projectIds and taskIds, so a combo box's SelectedIndex is also the
 * index of the id to filter on. The dontGenerate and generating flags keep ShowReport from
 * generating after Quit or while generating is set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.Model;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class ReportFiltersMediator
	{
		private Form formReportFilters;
		private Form parentForm;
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

		/// <summary>
		/// Parallel to comboBoxProject.Items: the id at index i is the filter id of the item at
		/// index i; the negative ids are the groups that InitProjects adds first.
		/// </summary>
		private ArrayList projectIds;
		/// <summary>
		/// Parallel to comboBoxTask.Items; -1 stands for All.
		/// </summary>
		private ArrayList taskIds;
		/// <summary>
		/// Set by Quit; once set, ShowReport neither generates a report nor cancels the event.
		/// </summary>
		private bool dontGenerate = false;
		/// <summary>
		/// Set when ShowReport starts and cleared only when generating throws; while it is set, a
		/// further ShowReport cancels its event instead.
		/// </summary>
		private bool generating = false;
		/// <summary>
		/// The screen the controls were last laid out for; null until the first Activate.
		/// </summary>
		private Screen currentScreen;

		public ReportFiltersMediator()
		{
			projectIds = new ArrayList();
			taskIds = new ArrayList();
		}

		/// <summary>
		/// Dates default to the whole current month: in a February of a leap year DaysInMonth gives
		/// 29, so the range runs from the 1st to the 29th.
		/// </summary>
		public void Init()
		{
			Activate();

			DateTime today = DateTime.Today;
			dateTimePickerFromDate.Value = new DateTime(today.Year, today.Month, 1);
			dateTimePickerToDate.Value = new DateTime(today.Year, today.Month, DateTime.DaysInMonth(today.Year, today.Month));
			comboBoxReport.SelectedIndex = 0;
			// Both methods append to the combo boxes and id lists, so a second Init would list
			// every item twice.
			InitProjects(comboBoxProject, projectIds);
			InitTasks(comboBoxTask, taskIds);
		}

		/// <summary>
		/// The event argument is only touched when a report is already generating; the caller's
		/// event is then cancelled.
		/// </summary>
		public void ShowReport(CancelEventArgs e)
		{
			if (!dontGenerate && !generating)
			{
				generating = true;
				try
				{
					// Hides the soft keyboard before the report dialog opens.
					if (inputPanel.Enabled)
					{
						inputPanel.Enabled = false;
					}

					TimeManagementReportFilters filters = new TimeManagementReportFilters();
					filters.From = dateTimePickerFromDate.Value;
					filters.To = dateTimePickerToDate.Value;
					// The selected index reads the id at the same position: index 0 gives -1 (All)
					// and index 9 gives the first project loaded from the mapper.
					filters.ProjectId = (int)projectIds[comboBoxProject.SelectedIndex];
					filters.TaskId = (int)taskIds[comboBoxTask.SelectedIndex];

					Form formReport;
					Cursor.Current = Cursors.WaitCursor;
					try
					{
						// The report combo box's index is cast to TimeManagementReport, so its
						// items must be in the order of that enum's values.
						HtmlReport report = new TimeManagementHtmlReport((TimeManagementReport)comboBoxReport.SelectedIndex);
						formReport = new ReportForm(parentForm, report.Generate(filters));
					}
					finally
					{
						// Restored in finally, so a failing generation does not leave the wait
						// cursor showing.
						Cursor.Current = Cursors.Default;
					}

					// The report opens as a dialog over the filters form.
					FormManager.ShowDialogForm(formReportFilters, formReport);
				}
				catch (Exception exc)
				{
					// Clears the flag so another attempt can be made after a failure, then passes
					// the exception on.
					generating = false;
					throw exc;
				}
			}
			else if (generating)
			{
				e.Cancel = true;
			}
		}

		public void Quit()
		{
			dontGenerate = true;
			if (inputPanel.Enabled)
			{
				inputPanel.Enabled = false;
			}
			formReportFilters.Close();
		}

		public void Activate()
		{
			// Control bounds are recomputed only when the screen differs from the last layout; the
			// panel is resized on every call, since the visible area depends on the input panel.
			Screen newScreen = Screen.Current;
			if (currentScreen == null || !currentScreen.Equals(newScreen))
			{
				int width = newScreen.Bounds.Width;
				labelReport.Bounds = new Rectangle(4, 4, 70, 16);
				// Wide controls stretch with the screen: on a 240-pixel screen the report combo
				// box is 138 wide, leaving room for cancelButton at width - 24, and the project
				// and task combo boxes are 162 wide.
				comboBoxReport.Bounds = new Rectangle(74, 2, width - 102, 21);
				labelFromDate.Bounds = new Rectangle(4, 26, 70, 16);
				dateTimePickerFromDate.Bounds = new Rectangle(74, 24, 84, 20);
				labelToDate.Bounds = new Rectangle(4, 48, 70, 16);
				dateTimePickerToDate.Bounds = new Rectangle(74, 46, 84, 20);
				labelProject.Bounds = new Rectangle(4, 70, 70, 16);
				comboBoxProject.Bounds = new Rectangle(74, 68, width - 78, 21);
				labelTask.Bounds = new Rectangle(4, 92, 70, 16);
				comboBoxTask.Bounds = new Rectangle(74, 90, width - 78, 21);
				cancelButton.Bounds = new Rectangle(width - 24, 0, 21, 21);
				currentScreen = newScreen;
			}
			Rectangle visibleDesktop = newScreen.GetVisibleDesktop(inputPanel);
			panelReportFilters.Bounds = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 1);
		}

		public void BringParentFormToFront()
		{
			parentForm.BringToFront();
		}

		// The projects of a filter: all of them, those of a category and/or a state (the ids below -1 that the
		// mappers know), or one of them.
		public static void InitProjects(ComboBox comboBoxProject, ArrayList projectIds)
		{
			// Group i gets id -1 - i: All is -1, Opened -2, and so on to Internal closed -9;
			// reordering these names changes the ids they send.
			string[] names = {"All", "Opened", "Closed", "Internal", "External",
				"Internal opened", "External opened", "External closed", "Internal closed"};
			for (int i = 0; i < names.Length; i++)
			{
				comboBoxProject.Items.Add(names[i]);
				projectIds.Add(-1 - i);
			}
			// Projects follow the nine groups, so the first project sits at index 9; its id comes
			// from the Id column.
			DataTable projects = ProjectMapper.LoadSelectorList().Tables[0];
			for (int i = 0; i < projects.Rows.Count; i++)
			{
				comboBoxProject.Items.Add(projects.Rows[i]["Name"]);
				projectIds.Add(projects.Rows[i]["Id"]);
			}
			comboBoxProject.SelectedIndex = 0;
		}

		/// <summary>
		/// Same scheme as InitProjects, with a single All entry, id -1, ahead of the tasks.
		/// </summary>
		public static void InitTasks(ComboBox comboBoxTask, ArrayList taskIds)
		{
			comboBoxTask.Items.Add("All");
			taskIds.Add(-1);
			DataTable tasks = TaskMapper.LoadSelectorList().Tables[0];
			for (int i = 0; i < tasks.Rows.Count; i++)
			{
				comboBoxTask.Items.Add(tasks.Rows[i]["Name"]);
				taskIds.Add(tasks.Rows[i]["Id"]);
			}
			comboBoxTask.SelectedIndex = 0;
		}

		/// <summary>
		/// The Register methods only store references; each must be called before Init.
		/// </summary>
		public void RegisterFormReportFilters(Form formReportFilters)
		{
			this.formReportFilters = formReportFilters;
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

		public void RegisterLabelReport(Label labelReport)
		{
			this.labelReport = labelReport;
		}

		public void RegisterComboBoxReport(ComboBox comboBoxReport)
		{
			this.comboBoxReport = comboBoxReport;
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

		public void RegisterPanelReportFilters(Panel panelReportFilters)
		{
			this.panelReportFilters = panelReportFilters;
		}
	}
}
