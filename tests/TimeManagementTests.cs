/*
 * Drives Time Management through its real forms, and the mediators read from their private fields,
 * on a fresh database per test. Covered are moves between days, weeks and views, tasks, projects,
 * entries, recurrences, recording, the information screens and the demo limits. Closing an edit
 * form saves it, so the helpers fill private controls and then call Close. Message boxes are
 * answered by a timer ticking inside their modal loop. Results are checked through the mappers and
 * the main form's labels and lists.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.UI;
using LORVORIX.MPE.UI.TimeManagement;
using LORVORIX.MPE.Util;
using Xunit;
using DateTimePicker = LORVORIX.MPE.UI.DateTimePicker;

namespace LORVORIX.MPE.Tests
{
    // Time Management from its main form, through the forms' mediators as the program joins them.
    public class TimeManagementTests
    {
        /// <summary>
        /// Reads a private instance field declared on the object's runtime type; the cast to T
        /// fails if the field holds another type.
        /// </summary>
        private static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        // Does what asks, answering its message boxes as a user would from the modal loop that shows them: all of them must come.
        private static void Answering(System.Action action, params DialogResult[] results)
        {
            // Answers are used in order, one per message box.
            Queue answers = new Queue(results);
            Timer timer = new Timer { Interval = 100 };
            // Each tick answers at most one message box, matched by type name, and stops there;
            // boxes that open later are handled on later ticks.
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.GetType().Name == "MessageBoxForm" && answers.Count > 0)
                    {
                        form.DialogResult = (DialogResult)answers.Dequeue();
                        return;
                    }
                }
            };
            timer.Start();
            // Runs synchronously: message boxes shown inside it block in their own modal loops,
            // where the timer keeps ticking.
            action();
            timer.Dispose();
            // Checked only after the timer is disposed, so no late tick can take an answer.
            Assert.Empty(answers);
        }

        // A tap on a row: it alone is selected.
        private static void Select(ListView list, int index)
        {
            // A ListView allows several selected items by default, so earlier ones are cleared
            // first.
            list.SelectedItems.Clear();
            list.Items[index].Selected = true;
        }

        // The database and the main form as TimeManagementSplashForm.Main opens them.
        private class Started : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so the database is open before
            /// the main form is built.
            /// </summary>
            public readonly TestDatabase Database = new TestDatabase();
            public readonly TimeManagementForm Form;
            public readonly TimeManagementMediator Mediator;

            public Started()
            {
                Form = new TimeManagementForm();
                FormManager.FitToScreen(Form);
                // Any instance file named after the form's type in the temp folder is removed
                // before Show, so each test starts without one.
                File.Delete(Path.Combine(Path.GetTempPath(), typeof(TimeManagementForm).FullName + ".instance"));
                Form.Show();
                // Read after Show, from the form's private field.
                Mediator = Get<TimeManagementMediator>(Form, "mediator");
            }

            public ListView Daily { get { return Get<ListView>(Form, "listViewDailyView"); } }

            public DateTime Date { get { return Get<DateTimePicker>(Form, "dateTimePicker").Value; } }

            public void Dispose()
            {
                // The database goes last, after the mediator and the form are closed.
                Mediator.Close();
                Form.Dispose();
                Database.Dispose();
            }
        }

        private static Task AddTask(string name, double price)
        {
            // The parent is a new form that is never displayed; closing the TaskForm saves the
            // task, which is then reloaded by name.
            TaskForm form = new TaskForm(new Form());
            form.Show();
            Get<TextBox>(form, "textBoxName").Text = name;
            Get<NumericTextBox>(form, "numericTextBoxPrice").DoubleValue = price;
            form.Close();
            return TaskMapper.Load(TaskMapper.FindTaskId(name));
        }

        private static int AddProject(string name, bool isInternal)
        {
            // Closing saves the project; its id is then found by name.
            ProjectForm form = new ProjectForm(new Form());
            form.Show();
            Get<TextBox>(form, "textBoxName").Text = name;
            Get<CheckBox>(form, "checkBoxInternal").Checked = isInternal;
            form.Close();
            return ProjectMapper.FindProjectId(name);
        }

        // Fills the entry form as a user does, then ok.
        private static EntryForm Entry(Form main, DateTime date, bool scheduled, int hours)
        {
            // Returned still open, so the caller can set more, such as a recurrence, before Close
            // saves the entry.
            EntryForm form = new EntryForm(main, date);
            form.Show();
            Get<RadioButton>(form, scheduled ? "radioButtonScheduled" : "radioButtonReported").Checked = true;
            Get<NumericTextBox>(form, "numericTextBoxHHours").IntegerValue = hours;
            return form;
        }

        [Fact]
        public void StartsOnTodayAndMovesBetweenDaysWeeksAndViews()
        {
            using (Started tm = new Started())
            {
                // monday is the first day of today's week as Calendar computes it.
                DateTime today = DateTime.Today, monday = Calendar.GetFirstDayOfWeek(today);
                TabControl tabs = Get<TabControl>(tm.Form, "tabControlDailyView");
                Assert.True(Get<Panel>(tm.Form, "panelDailyView").Visible);
                Assert.Equal(today, tm.Date);
                // The daily tabs start on that first day, so today's tab index is its distance
                // from it in days, 0 to 6.
                Assert.Equal((today - monday).Days, tabs.SelectedIndex);
                // Tab texts carry the day of the month after two leading characters; the seventh
                // tab shows the week's last day.
                Assert.Equal(monday.AddDays(6).Day.ToString(), tabs.TabPages[6].Text.Substring(2));
                Assert.True(Get<MenuItem>(tm.Form, "menuItemRegistration").Enabled);

                // NextDay moves to tomorrow, then PreviousWeek goes back seven days: today + 1 − 7
                // = today − 6.
                tm.Mediator.NextDay();
                Assert.Equal(today.AddDays(1), tm.Date);
                tm.Mediator.PreviousWeek();
                Assert.Equal(today.AddDays(-6), tm.Date);
                tm.Mediator.GoToToday();
                // Choosing a tab sets the date: tab 0 is the week's first day.
                tabs.SelectedIndex = 0;
                Assert.Equal(monday, tm.Date);
                // The day before monday is the previous week's last day, so the tab index follows
                // to 6.
                Get<DateTimePicker>(tm.Form, "dateTimePicker").Value = monday.AddDays(-1);
                Assert.Equal(6, tabs.SelectedIndex);

                tm.Mediator.SwitchView(Get<ToolBarButton>(tm.Form, "toolBarButtonWeeklyView"));
                ListView weekly = Get<ListView>(tm.Form, "listViewWeeklyView");
                Assert.True(weekly.Visible);
                // The date now lies in the previous week, so the weekly view starts at monday − 7.
                Assert.Equal(Calendar.GetDayNames()[0] + " " + monday.AddDays(-7).Day, weekly.Items[0].Text);
                tm.Mediator.NextWeek();
                Assert.Equal(Calendar.GetDayNames()[0] + " " + monday.Day, weekly.Items[0].Text);
                // Row 4 is monday + 4; NextDay moves to monday + 5 and keeps a single row
                // selected.
                Select(weekly, 4);
                tm.Mediator.NextDay();
                Assert.Equal(monday.AddDays(5), tm.Date);
                Assert.Equal(1, weekly.SelectedIndices.Count);
            }
        }

        [Fact]
        public void TasksAreAddedEditedAndDeletedFromTheTasksList()
        {
            using (Started tm = new Started())
            {
                TasksForm tasks = new TasksForm(tm.Form);
                tasks.Show();
                ListView list = Get<ListView>(tasks, "listViewTasks");
                // The open tasks list refreshes when the task form is saved, so the new task is
                // its first row.
                Task task = AddTask("Design", 50);
                Assert.Equal(50, task.Price);
                Assert.Equal("Design", list.Items[0].Text);

                // Opened by id: renaming and closing updates the row in place.
                TaskForm edit = new TaskForm(tasks, task.Id);
                edit.Show();
                Get<TextBox>(edit, "textBoxName").Text = "Drawing";
                edit.Close();
                Assert.Equal("Drawing", list.Items[0].Text);

                // A new TaskForm with no name; saving it is refused.
                TaskMediator empty = Get<TaskMediator>(new TaskForm(tasks), "mediator");
                Assert.Throws<InvalidNameException>(() => empty.SaveAndQuit());

                Select(list, 0);
                // One confirmation; Yes empties the list.
                Answering(() => Get<TasksMediator>(tasks, "mediator").DeleteTask(), DialogResult.Yes);
                Assert.Equal(0, list.Items.Count);
                tasks.Close();
            }
        }

        [Fact]
        public void ProjectsKeepTheirSettingsAndTaskPricesAndAreFiltered()
        {
            using (Started tm = new Started())
            {
                Task task = AddTask("Design", 50);
                ProjectForm form = new ProjectForm(tm.Form);
                form.Show();
                Get<TextBox>(form, "textBoxName").Text = "Website";
                // External project with 40 hours, an amount of 2000 and closed.
                Get<NumericTextBox>(form, "numericTextBoxPHHours").IntegerValue = 40;
                Get<CheckBox>(form, "checkBoxInternal").Checked = false;
                Get<NumericTextBox>(form, "numericTextBoxAmount").DoubleValue = 2000;
                Get<CheckBox>(form, "checkBoxClosed").Checked = true;
                // Column 2 of row 0 is Design's price for this project; Formator writes 55 in the
                // current culture's format so the grid reads it back.
                Get<DataGrid>(form, "dataGridTasks")[0, 2] = Formator.Format(55.0);
                form.Close();
                AddProject("Admin", true);

                form = new ProjectForm(tm.Form, ProjectMapper.FindProjectId("Website"));
                Assert.Equal(40, Get<NumericTextBox>(form, "numericTextBoxPHHours").IntegerValue);
                // The amount box is enabled for this external project.
                Assert.True(Get<NumericTextBox>(form, "numericTextBoxAmount").Enabled);
                Assert.Equal(2000, Get<NumericTextBox>(form, "numericTextBoxAmount").DoubleValue);
                Assert.True(Get<CheckBox>(form, "checkBoxClosed").Checked);
                bool defaultPrice = true;
                // The project's 55 is returned instead of the task's 50.
                Assert.Equal(55, ProjectMapper.GetPrice(ProjectMapper.FindProjectId("Website"), task.Id, ref defaultPrice));
                Get<ProjectMediator>(form, "mediator").Quit();

                ProjectsForm projects = new ProjectsForm(tm.Form);
                projects.Show();
                ListView list = Get<ListView>(projects, "listViewProjects");
                Assert.Equal(2, list.Items.Count);
                // Category index 1 keeps only Admin, the internal project.
                Get<DropDownMenu>(projects, "dropDownMenuCategory").SelectedIndex = 1;
                Assert.Equal("Admin", list.Items[0].Text);
                Assert.Equal(1, list.Items.Count);
                Get<DropDownMenu>(projects, "dropDownMenuCategory").SelectedIndex = 0;
                // Back to all categories; state index 2 keeps only Website, the closed one.
                Get<DropDownMenu>(projects, "dropDownMenuState").SelectedIndex = 2;
                Assert.Equal("Website", list.Items[0].Text);
                Assert.Equal(1, list.Items.Count);

                Select(list, 0);
                Answering(() => Get<ProjectsMediator>(projects, "mediator").DeleteProject(), DialogResult.Yes);
                Assert.Equal(0, list.Items.Count);
                projects.Close();
            }
        }

        [Fact]
        public void EntriesOfTwoDaysAreAddedEditedRetypedAndDeleted()
        {
            using (Started tm = new Started())
            {
                // No project exists yet, so saving an entry is refused.
                EntryMediator none = Get<EntryMediator>(new EntryForm(tm.Form, DateTime.Today), "mediator");
                Assert.Throws<NoProjectException>(() => none.SaveAndQuit());
                none.Quit();
                AddTask("Design", 50);
                AddProject("Website", false);

                // Scheduled 3 hours today, then reported 2 hours tomorrow; the main form follows
                // to the last entry's date.
                Entry(tm.Form, DateTime.Today, true, 3).Close();
                Entry(tm.Form, DateTime.Today.AddDays(1), false, 2).Close();
                Assert.Equal(DateTime.Today.AddDays(1), tm.Date);
                Assert.Equal("Website", tm.Daily.Items[0].Text);
                Assert.Equal("2h00", Get<Label>(tm.Form, "labelDVRHContent").Text);

                tm.Mediator.PreviousDay();
                Assert.Equal("3h00", Get<Label>(tm.Form, "labelDVSHContent").Text);
                Select(tm.Daily, 0);
                // SetReported moves the selected entry's 3 hours from labelDVSHContent to
                // labelDVRHContent.
                tm.Mediator.SetReported();
                Assert.Equal("3h00", Get<Label>(tm.Form, "labelDVRHContent").Text);
                Assert.Equal("0h00", Get<Label>(tm.Form, "labelDVSHContent").Text);

                // The entry is opened by the id that the daily list query returns for today.
                EntryForm edit = new EntryForm(tm.Form, (int)EntryMapper.LoadDailyViewList(DateTime.Today).Tables[0].Rows[0]["EntryId"]);
                edit.Show();
                Get<NumericTextBox>(edit, "numericTextBoxHHours").IntegerValue = 5;
                edit.Close();
                Assert.Equal("5h00", Get<Label>(tm.Form, "labelDVRHContent").Text);

                Select(tm.Daily, 0);
                // Deleting today's only entry leaves tomorrow's.
                Answering(() => tm.Mediator.DeleteEntry(), DialogResult.Yes);
                Assert.Equal(0, tm.Daily.Items.Count);
                Assert.Equal(1, EntryMapper.Count());
            }
        }

        [Fact]
        public void RecurringEntriesFillTheChosenDaysAndGoTogether()
        {
            using (Started tm = new Started())
            {
                AddTask("Design", 50);
                AddProject("Website", false);
                // monday is the first day of next week; the recurrence runs to monday + 13, two
                // full weeks.
                DateTime monday = Calendar.GetFirstDayOfWeek(DateTime.Today).AddDays(7);
                EntryForm form = Entry(tm.Form, monday, false, 1);
                Get<CheckBox>(form, "checkBoxRecurrence").Checked = true;
                EntryMediator mediator = Get<EntryMediator>(form, "mediator");
                // Called after ticking the box and before the end date and days are set.
                mediator.SetRecurrence();
                Get<DateTimePicker>(form, "dateTimePickerEndDate").Value = monday.AddDays(13);
                Get<CheckBox>(form, "checkBoxTuesday").Checked = false;
                Get<CheckBox>(form, "checkBoxThursday").Checked = false;
                form.Close();
                // Six entries: three days a week over two weeks, with Tuesday and Thursday
                // unticked.
                Assert.Equal(6, EntryMapper.Count());

                tm.Mediator.SwitchView(Get<ToolBarButton>(tm.Form, "toolBarButtonWeeklyView"));
                ListView weekly = Get<ListView>(tm.Form, "listViewWeeklyView");
                // Rows are the week's days from its first; subitem 2 shows Monday's reported hour,
                // Tuesday's is empty, and subitem 3 of Friday names the project.
                Assert.Equal("1h00", weekly.Items[0].SubItems[2].Text);
                Assert.Equal("", weekly.Items[1].SubItems[2].Text);
                Assert.Equal("Website", weekly.Items[4].SubItems[3].Text);

                // Retyping one of them asks whether the whole recurrence changes: no detaches it.
                Select(weekly, 2);
                // Wednesday's entry turns scheduled (subitem 1), while Friday's stays reported.
                Answering(() => tm.Mediator.SetScheduled(), DialogResult.No);
                Assert.Equal("1h00", weekly.Items[2].SubItems[1].Text);
                Assert.Equal("1h00", weekly.Items[4].SubItems[2].Text);

                Select(weekly, 0);
                // Two confirmations; deleting Monday's takes the five entries still in the
                // recurrence and leaves only the detached one: 6 − 5 = 1.
                Answering(() => tm.Mediator.DeleteEntry(), DialogResult.Yes, DialogResult.Yes);
                Assert.Equal(1, EntryMapper.Count());
            }
        }

        [Fact]
        public void RecordingStartsPausesContinuesAndStops()
        {
            using (Started tm = new Started())
            {
                AddTask("Design", 50);
                AddProject("Website", false);
                // With zero hours, the StartRecording below needs no answer, unlike the case at
                // the end.
                Entry(tm.Form, DateTime.Today, false, 0).Close();
                int id = (int)EntryMapper.LoadDailyViewList(DateTime.Today).Tables[0].Rows[0]["EntryId"];
                MenuItem pause = Get<MenuItem>(tm.Form, "menuItemContextPauseRecording");

                Select(tm.Daily, 0);
                // While recording, Stop is enabled, Start disabled and the pause item reads Pause.
                tm.Mediator.StartRecording();
                Assert.True(EntryMapper.Load(id).IsRecording);
                Assert.True(Get<MenuItem>(tm.Form, "menuItemContextStopRecording").Enabled);
                Assert.False(Get<MenuItem>(tm.Form, "menuItemContextStartRecording").Enabled);
                Assert.Equal("Pause", pause.Text);

                // One item serves for both pause and continue, and its text toggles; RecordingTime
                // is 0 after the first call and non-zero after the second.
                tm.Mediator.PauseRecording();
                Assert.Equal(0, EntryMapper.Load(id).RecordingTime);
                Assert.Equal("Continue", pause.Text);
                tm.Mediator.PauseRecording();
                Assert.NotEqual(0, EntryMapper.Load(id).RecordingTime);
                Assert.Equal("Pause", pause.Text);

                tm.Mediator.StopRecording();
                Assert.False(EntryMapper.Load(id).IsRecording);
                Assert.True(Get<MenuItem>(tm.Form, "menuItemContextStartRecording").Enabled);

                // An entry that already has hours is re-recorded only if the user agrees.
                EntryForm edit = new EntryForm(tm.Form, id);
                edit.Show();
                Get<NumericTextBox>(edit, "numericTextBoxHHours").IntegerValue = 2;
                edit.Close();
                Select(tm.Daily, 0);
                Answering(() => tm.Mediator.StartRecording(), DialogResult.No);
                Assert.False(EntryMapper.Load(id).IsRecording);
            }
        }

        [Fact]
        public void AboutInformationAndARefusedRegistration()
        {
            using (Started tm = new Started())
            {
                // The labels read the singletons that TestDatabase creates: the version name and
                // the application name "MPE tests".
                Assert.Equal(VersionSingleton.Name, Get<Label>(new AboutForm(tm.Form), "labelVersion").Text);
                InformationForm information = new InformationForm(tm.Form);
                Assert.Equal("MPE tests", Get<Label>(information, "labelApplication").Text);
                // The limits text names the same caps that the last test runs into.
                Assert.Contains("5 projects and 50 entries", Get<Label>(information, "labelLimits").Text);

                RegistrationForm registration = new RegistrationForm(tm.Form);
                registration.Show();
                Get<TextBox>(registration, "textBoxKey").Text = "ABCDE";
                LORVORIX.MPE.UI.Money.RegistrationMediator mediator = Get<LORVORIX.MPE.UI.Money.RegistrationMediator>(registration, "mediator");
                // A refused key gets one message box, answered OK; the form stays open and the
                // program stays a demo.
                Answering(() => mediator.SubmitAndQuit(), DialogResult.OK);
                Assert.False(mediator.Registered);
                Assert.True(registration.Visible);
                mediator.Quit();
                Assert.True(VersionSingleton.DemoVersion);
            }
        }

        [Fact]
        public void TheDemoRefusesASixthProjectAndAFiftyFirstEntry()
        {
            using (Started tm = new Started())
            {
                AddTask("Design", 50);
                // Five internal projects reach the demo's project limit.
                for (int i = 1; i <= 5; i++)
                {
                    AddProject("Project " + i, true);
                }
                ProjectForm sixth = new ProjectForm(tm.Form);
                Get<TextBox>(sixth, "textBoxName").Text = "Project 6";
                // The sixth form is never displayed; its mediator refuses the save with the limit
                // message.
                Exception refused = Assert.Throws<ProjectListLimitReachedException>(() => Get<ProjectMediator>(sixth, "mediator").SaveAndQuit());
                Assert.Equal("The demo version is limited to 5 projects.", refused.Message);
                Get<ProjectMediator>(sixth, "mediator").Quit();

                EntryForm form = Entry(tm.Form, DateTime.Today, false, 1);
                Get<CheckBox>(form, "checkBoxRecurrence").Checked = true;
                Get<EntryMediator>(form, "mediator").SetRecurrence();
                // Today to today + 69 spans 70 days, each weekday ten times; the recurrence must
                // end with exactly 50 entries, the demo limit.
                Get<DateTimePicker>(form, "dateTimePickerEndDate").Value = DateTime.Today.AddDays(69);
                form.Close();
                Assert.Equal(50, EntryMapper.Count());
                // One more entry on the same day is refused.
                EntryMediator fiftyFirst = Get<EntryMediator>(Entry(tm.Form, DateTime.Today, false, 1), "mediator");
                refused = Assert.Throws<EntryListLimitReachedException>(() => fiftyFirst.SaveAndQuit());
                Assert.Equal("In the demo version, you cannot create more than 50 entries.", refused.Message);
                fiftyFirst.Quit();
            }
        }
    }
}
