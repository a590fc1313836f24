/*
 * Builds five entries on the first two days of the current month, then checks the activity and
 * income figures through the report mapper. It drives the report, CSV export and CSV import
 * screens by scripting the user's part in their modal forms. Play arms Windows Forms timers before
 * a modal job starts, so each step runs inside that job's message loop once the expected number of
 * forms is open. Reflection reaches the forms' private save dialog.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.UI;
using LORVORIX.MPE.UI.TimeManagement;
using LORVORIX.MPE.Util;
using Xunit;

namespace LORVORIX.MPE.Tests
{
	// Time Management's reports and CSV files, on known entries of the current month (the range that the screens propose).
	public class TimeManagementReportTests
	{
		/// <summary>
		/// Day2 is always in the same month as Day1, so the screens' default range takes in all
		/// five entries.
		/// </summary>
		private static readonly DateTime Day1 = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
		private static readonly DateTime Day2 = Day1.AddDays(1);

		// Alpha (external): Coding at the project's price 60, Design at its task's price 50. Beta (internal).
		private static void AddEntries()
		{
			Domain.Task design = NewTask("Design", 50);
			Domain.Task coding = NewTask("Coding", 40);
			Project alpha = NewProject("Alpha", false);
			// A per-project price: Coding costs 60 on Alpha instead of its task price 40, while
			// Design keeps its task price 50.
			ProjectTask codingPrice = new ProjectTask();
			codingPrice.TaskId = coding.Id;
			codingPrice.Price = 60;
			alpha.TaskList.Add(codingPrice);
			ProjectMapper.Update(alpha);
			Project beta = NewProject("Beta", true);
			// Totals: Alpha has 3 scheduled hours (Coding on Day2) and 2 + 1.5 + 1 = 4.5 reported;
			// Beta has 4 reported.
			AddEntry(Day1, alpha, design, EntryType.Reported, 2);
			AddEntry(Day1, alpha, coding, EntryType.Reported, 1.5);
			AddEntry(Day2, alpha, coding, EntryType.Scheduled, 3);
			AddEntry(Day2, alpha, design, EntryType.Reported, 1);
			AddEntry(Day2, beta, coding, EntryType.Reported, 4);
		}

		private static Domain.Task NewTask(string name, double price)
		{
			Domain.Task task = new Domain.Task();
			task.Name = name;
			task.Description = "";
			task.Price = price;
			TaskMapper.Insert(task);
			return task;
		}

		private static Project NewProject(string name, bool isInternal)
		{
			Project project = new Project();
			project.Name = name;
			project.Description = "";
			project.Internal = isInternal;
			ProjectMapper.Insert(project);
			return project;
		}

		private static void AddEntry(DateTime date, Project project, Domain.Task task, EntryType type, double hours)
		{
			Entry entry = new Entry();
			entry.Date = date;
			entry.ProjectId = project.Id;
			entry.TaskId = task.Id;
			entry.Type = type;
			entry.Hours = new Hours(hours);
			entry.Comment = "";
			EntryMapper.Insert(entry);
		}

		private static TimeManagementReportFilters Filters(int projectId, int taskId)
		{
			TimeManagementReportFilters filters = new TimeManagementReportFilters();
			filters.From = Day1;
			filters.To = Day2;
			filters.ProjectId = projectId;
			filters.TaskId = taskId;
			return filters;
		}

		// Rows as "Name scheduled/reported" (hours, or income with a * for a task's default price).
		private static string Rows(DataSet report, string scheduled, string reported)
		{
			string rows = "";
			foreach (DataRow row in report.Tables[0].Rows)
			{
				// Project rows start without a space and task rows with one; the star is added
				// only when the table has a DefaultPrice column, as the income report does, and
				// the row's flag is set.
				rows += ((bool)row["IsProject"] ? "" : " ") + row["Name"] + " " + row[scheduled] + "/" + row[reported]
					+ (row.Table.Columns.Contains("DefaultPrice") && (bool)row["DefaultPrice"] ? "*" : "") + ";";
			}
			return rows;
		}

		[Fact]
		public void ReportFiguresPerProjectAndTask()
		{
			using (new TestDatabase())
			{
				AddEntries();
				// With -1 for project and task every project and task appears. The income figures
				// below follow the prices: Coding 3 × 60 = 180 scheduled and 1.5 × 60 = 90
				// reported, Design 3 × 50 = 150 at the task's default price, so Alpha reports 90 +
				// 150 = 240 with a star.
				Assert.Equal("Alpha 3/4.5; Coding 3/1.5; Design 0/3;Beta 0/4; Coding 0/4;",
					Rows(TimeManagementReportMapper.GenerateActivityReport(Filters(-1, -1)), "ScheduledHours", "ReportedHours"));
				// Internal projects earn nothing: Beta is left out.
				Assert.Equal("Alpha 180/240*; Coding 180/90; Design 0/150*;",
					Rows(TimeManagementReportMapper.GenerateIncomeReport(Filters(-1, -1)), "ScheduledIncome", "ReportedIncome"));
				// Internal projects only; one task; one day.
				Assert.Equal("Beta 0/4; Coding 0/4;",
					Rows(TimeManagementReportMapper.GenerateActivityReport(Filters(-4, -1)), "ScheduledHours", "ReportedHours"));
				// The filters take ids, so the task is looked up by name.
				int design = TaskMapper.FindTaskId("Design");
				Assert.Equal("Alpha 0/3; Design 0/3;",
					Rows(TimeManagementReportMapper.GenerateActivityReport(Filters(-1, design)), "ScheduledHours", "ReportedHours"));
				TimeManagementReportFilters day2 = Filters(-1, -1);
				// From moves to Day2, leaving Alpha's 3 scheduled Coding hours and 1 reported
				// Design hour, and Beta's 4.
				day2.From = Day2;
				Assert.Equal("Alpha 3/1; Coding 3/0; Design 0/1;Beta 0/4; Coding 0/4;",
					Rows(TimeManagementReportMapper.GenerateActivityReport(day2), "ScheduledHours", "ReportedHours"));
			}
		}

		[Fact]
		public void ActivityReportIsShownAndSavedAsHtml()
		{
			using (TestDatabase database = new TestDatabase())
			{
				AddEntries();
				// Index 0 of the report type combo box gives the activity report.
				string html = ShowAndSaveReport(database, 0);
				Assert.Contains("<b>Activity</b>", html);
				Assert.Contains("Alpha", html);
				Assert.Contains("Design</td><td align=\"right\" valign=\"top\">0h00</td><td align=\"right\" valign=\"top\">3h00", html);
				// Totals row: 3 scheduled hours and 4.5 + 4 = 8.5 reported, shown as 8h30.
				Assert.Contains("<b>3h00</b></td><td align=\"right\" valign=\"top\"><b>8h30</b>", html);
			}
		}

		[Fact]
		public void IncomeReportIsShownAndSavedAsHtml()
		{
			using (TestDatabase database = new TestDatabase())
			{
				AddEntries();
				string html = ShowAndSaveReport(database, 1);
				Assert.Contains("<b>Income</b>", html);
				Assert.DoesNotContain("Beta", html);
				// Amounts go through Formator.Format so the expected text uses the report's number
				// format.
				Assert.Contains("Design *</td><td align=\"right\" valign=\"top\">" + Formator.Format(0), html);
				// Only Alpha counts: 180 scheduled and 240 reported.
				Assert.Contains("<b>" + Formator.Format(180) + "</b></td><td align=\"right\" valign=\"top\"><b>" + Formator.Format(240) + "</b>", html);
				Assert.Contains("* default price of the task", html);
			}
		}

		// Reports... of the main window: the filters (report type, this month, all projects and tasks) closed with ok,
		// then File > Save as... in the report screen.
		private static string ShowAndSaveReport(TestDatabase database, int report)
		{
			// Saved into the test's own folder, which TestDatabase deletes afterwards.
			string path = Path.Combine(database.Folder, "report1.htm");
			Form parent = new Form();
			// The steps are armed before ShowDialogForm, which blocks until the filters form
			// closes; their timers tick inside its modal loop.
			Play(
				(1, filters =>
				{
					Find<ComboBox>(filters).SelectedIndex = report;
					filters.Close();
				}),
				(2, reportForm =>
				{
					SaveFileDialogOf(reportForm).FileName = path;
					// The first item of the first menu opens the save dialog modally, the third
					// open form that the next step accepts.
					reportForm.Menu.MenuItems[0].MenuItems[0].PerformClick();
				}),
				(3, saveFileDialog => saveFileDialog.AcceptButton.PerformClick()),
				(2, reportForm => reportForm.Close()));
			FormManager.ShowDialogForm(parent, new ReportFiltersForm(parent));
			return File.ReadAllText(path);
		}

		[Fact]
		public void CsvExportWritesTheEntriesOfTheRange()
		{
			using (TestDatabase database = new TestDatabase())
			{
				AddEntries();
				// The path is set on the export screen's save dialog before that screen is closed.
				string path = Path.Combine(database.Folder, "entries1.csv");
				Form parent = new Form();
				Play(
					(1, export =>
					{
						SaveFileDialogOf(export).FileName = path;
						export.Close();
					}),
					(2, saveFileDialog => saveFileDialog.AcceptButton.PerformClick()));
				FormManager.ShowDialogForm(parent, new ExportCsvForm(parent));
				string[] lines = File.ReadAllLines(path);
				// One line per entry, five in all; the first holds Alpha's 1.5 reported Coding
				// hours and the last Beta's entry.
				Assert.Equal(5, lines.Length);
				Assert.Contains("Alpha", lines[0]);
				Assert.Contains("Coding", lines[0]);
				Assert.Contains("Reported", lines[0]);
				Assert.Contains("1.5", lines[0]);
				Assert.Contains("Beta", lines[4]);
			}
		}

		[Fact]
		public void CsvImportIntoAFreshDatabaseCreatesItsProjectsAndTasks()
		{
			// Kept outside both test folders, because the first database's folder is deleted when
			// its using block ends.
			string path = Path.Combine(Path.GetTempPath(), "mpe-tests-" + Guid.NewGuid().ToString("N") + ".csv");
			string activity;
			using (new TestDatabase())
			{
				AddEntries();
				EntryMapper.ExportCsv(Day1, Day2, -1, -1, false, path);
				// Captured before that database goes, to compare with the imported one.
				activity = Rows(TimeManagementReportMapper.GenerateActivityReport(Filters(-1, -1)), "ScheduledHours", "ReportedHours");
			}
			using (TestDatabase database = new TestDatabase())
			{
				// Moved into the fresh folder, which is now the current directory.
				File.Move(path, Path.Combine(database.Folder, "entries.csv"));
				Form parent = new Form();
				// Yes to the creation of Alpha, Coding, Design and Beta.
				Action<Form> yes = messageBox => messageBox.DialogResult = DialogResult.Yes;
				Play(
					(1, import =>
					{
						// Selecting the first listed file and closing the form starts the import.
						Find<ListView>(import).Items[0].Selected = true;
						import.Close();
					}),
					(2, yes), (2, yes), (2, yes), (2, yes));
				FormManager.ShowDialogForm(parent, new ImportCsvForm(parent));
				// Only hours are compared, so the prices of the created tasks and projects play no
				// part.
				Assert.Equal(activity, Rows(TimeManagementReportMapper.GenerateActivityReport(Filters(-1, -1)), "ScheduledHours", "ReportedHours"));
			}
		}

		// Plays the user's part in the modal forms that a job opens: each step acts on the topmost open form once
		// as many forms are open as the step says (1 is the form that the job opens).
		private static void Play(params (int forms, Action<Form> act)[] steps)
		{
			// Arms the first step; each later one is armed by the step before it.
			Play(steps, 0);
		}

		private static void Play((int forms, Action<Form> act)[] steps, int index)
		{
			// All steps done, so no timer is left running.
			if (index == steps.Length)
			{
				return;
			}
			// A Windows Forms timer ticks on the UI thread every 100 ms from whatever message loop
			// is running, modal ones included.
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				// Only the form count is checked, so a step knows how deep the stack of modal
				// forms is, not which form is on top.
				if (Application.OpenForms.Count == steps[index].forms)
				{
					timer.Stop();
					// The next step is armed before acting, because the act may open a modal form
					// and not return until it closes; the following step must already be polling
					// to handle that form.
					Play(steps, index + 1);
					// The last form in OpenForms is taken as the topmost.
					steps[index].act(Application.OpenForms[Application.OpenForms.Count - 1]);
				}
			};
			timer.Start();
		}

		private static T Find<T>(Control parent) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				// Depth-first: a control's children are searched before its later siblings, and
				// the first match wins; null if none.
				T found = control as T ?? Find<T>(control);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private static SaveFileDialog SaveFileDialogOf(Form form)
		{
			// GetType gives the runtime type and private fields of base classes are not returned,
			// so the form's own class must declare saveFileDialog.
			return (SaveFileDialog)form.GetType().GetField("saveFileDialog", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
		}
	}
}
