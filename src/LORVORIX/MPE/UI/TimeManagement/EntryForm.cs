/*
 * Hosts the editor for one time entry: a date, a reported or scheduled type, a project, a task,
 * hours and minutes, a note, and a weekly recurrence with start and end dates.
 * InitializeComponents creates the controls and wires their events. InitMediator then hands the
 * form, its parent form and the controls to an EntryMediator, and the mediator's Init call loads
 * either a new entry for a date or an existing entry by id. After that, each UI event and each
 * project or task notification goes straight to one mediator method. Most handlers catch any
 * exception and show it in ErrorMessageBox, hiding both cancel buttons while the box is up.
 * Closing the form runs SaveAndQuit, and if that throws, the close is cancelled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.TimeManagement
{
	/// <summary>
	/// Implementing ProjectObserver and TaskObserver lets project and task changes reach this form.
	/// Each of the six notification methods passes the change on to the mediator unchanged.
	/// </summary>
	public class EntryForm : System.Windows.Forms.Form, ProjectObserver, TaskObserver
	{
		/// <summary>
		/// Soft input panel for the device. Its EnabledChanged event re-runs the mediator's focus
		/// handling. The start and end date pickers turn it off while their drop-downs are open and
		/// back on when those drop-downs close.
		/// </summary>
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private DateTimePicker dateTimePickerDate;
		private DateTimePicker dateTimePickerStartDate;
		private DateTimePicker dateTimePickerEndDate;
		private System.Windows.Forms.TabControl tabControlEntry;
		private System.Windows.Forms.TabPage tabPageGeneral;
        private System.Windows.Forms.Label labelHMinutes;
        /// <summary>
        /// Duration is typed as two separate fields. Each field takes at most two characters:
        /// minutes use MinuteFormat and hours use IntegerFormat.
        /// </summary>
        private NumericTextBox numericTextBoxHMinutes;
        private NumericTextBox numericTextBoxHHours;
        private System.Windows.Forms.Label labelHHours;
        private System.Windows.Forms.Label labelHours;
		private System.Windows.Forms.ComboBox comboBoxProject;
        private System.Windows.Forms.Label labelProject;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.RadioButton radioButtonReported;
		private System.Windows.Forms.RadioButton radioButtonScheduled;
        private System.Windows.Forms.Label labelDate;
		private System.Windows.Forms.TextBox textBoxComment;
		private System.Windows.Forms.TabPage tabPageRecurrence;
		/// <summary>
		/// Toggling this box makes the mediator apply or remove the recurrence settings. The start
		/// and end pickers and all seven weekday boxes are created disabled.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxRecurrence;
		private System.Windows.Forms.ComboBox comboBoxTask;
		private System.Windows.Forms.Label labelTask;
		private System.Windows.Forms.CheckBox checkBoxSunday;
		private System.Windows.Forms.CheckBox checkBoxSaturday;
		private System.Windows.Forms.CheckBox checkBoxFriday;
		private System.Windows.Forms.CheckBox checkBoxThursday;
		private System.Windows.Forms.CheckBox checkBoxWednesday;
		private System.Windows.Forms.CheckBox checkBoxTuesday;
		private System.Windows.Forms.CheckBox checkBoxMonday;
		private System.Windows.Forms.Label labelEndDate;
        private System.Windows.Forms.Label labelStartDate;
		private System.Windows.Forms.MainMenu mainMenu;
        /// <summary>
        /// Marker shown on the General tab. It starts hidden and loads its image from the embedded
        /// Recurring.gif resource.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBoxRecurring;
        /// <summary>
        /// One cancel button sits on each tab, and both use buttonCancel_Click. Every error handler
        /// in this class hides both buttons while the error box is open and shows them again
        /// afterwards.
        /// </summary>
        private CancelButton cancelButtonGeneral;
        private CancelButton cancelButtonRecurrence;
        private System.Windows.Forms.Panel panelEntry;
        private System.Windows.Forms.Label labelComment;
        private System.Windows.Forms.MenuItem menuItemTools;
        private System.Windows.Forms.MenuItem menuItemProjects;
        private System.Windows.Forms.MenuItem menuItemTasks;
        private System.Windows.Forms.CheckBox checkBoxRecording;
        /// <summary>
        /// Holds the references to the controls and carries out every action the form triggers. It
        /// is created in InitMediator, so it is null until the constructor reaches that call.
        /// </summary>
        private EntryMediator mediator;

		/// <summary>
		/// Opens the form for a new entry on the given date. The order matters: the controls must
		/// exist before they are registered, and they must be registered before Init fills them.
		/// Otherwise the mediator would receive null fields.
		/// </summary>
		public EntryForm(System.Windows.Forms.Form parentForm, System.DateTime date)
		{
			InitializeComponents();
            InitMediator(parentForm);
            mediator.Init(date);
		}

		/// <summary>
		/// Opens the form for an existing entry, identified by its id. The setup runs in the same
		/// order as in the date constructor, and only the Init overload differs.
		/// </summary>
		public EntryForm(System.Windows.Forms.Form parentForm, int entryId)
		{
			InitializeComponents();
            InitMediator(parentForm);
			mediator.Init(entryId);
		}

        #region Mediator

        /// <summary>
        /// Gives the mediator this form, the parent form and the controls, one registration call
        /// each. The main menu and its three menu items are not registered; their clicks reach the
        /// mediator through menuItemProjects_Click and menuItemTasks_Click instead.
        /// </summary>
        private void InitMediator(System.Windows.Forms.Form parentForm)
        {
            mediator = new EntryMediator();
            mediator.RegisterFormEntry(this);
            mediator.RegisterDateTimePickerDate(dateTimePickerDate);
            mediator.RegisterRadioButtonScheduled(radioButtonScheduled);
            mediator.RegisterRadioButtonReported(radioButtonReported);
            mediator.RegisterComboBoxProject(comboBoxProject);
            mediator.RegisterNumericTextBoxHHours(numericTextBoxHHours);
            mediator.RegisterNumericTextBoxHMinutes(numericTextBoxHMinutes);
            mediator.RegisterCheckBoxRecurrence(checkBoxRecurrence);
            mediator.RegisterTextBoxComment(textBoxComment);
            mediator.RegisterComboBoxTask(comboBoxTask);
            mediator.RegisterDateTimePickerStartDate(dateTimePickerStartDate);
            mediator.RegisterDateTimePickerEndDate(dateTimePickerEndDate);
            mediator.RegisterCheckBoxMonday(checkBoxMonday);
            mediator.RegisterCheckBoxTuesday(checkBoxTuesday);
            mediator.RegisterCheckBoxWednesday(checkBoxWednesday);
            mediator.RegisterCheckBoxThursday(checkBoxThursday);
            mediator.RegisterCheckBoxFriday(checkBoxFriday);
            mediator.RegisterCheckBoxSaturday(checkBoxSaturday);
            mediator.RegisterCheckBoxSunday(checkBoxSunday);
            mediator.RegisterTabControlEntry(tabControlEntry);
            mediator.RegisterPictureBoxRecurring(pictureBoxRecurring);
            mediator.RegisterInputPanel(inputPanel);
            // The parent form is registered so the mediator can bring it back to the front once
            // this form has closed; EntryForm_Closed calls BringParentFormToFront.
            mediator.RegisterParentForm(parentForm);
            mediator.RegisterCancelButtonGeneral(cancelButtonGeneral);
            mediator.RegisterCancelButtonRecurrence(cancelButtonRecurrence);
            mediator.RegisterTabPageGeneral(tabPageGeneral);
            mediator.RegisterLabelTask(labelTask);
            mediator.RegisterLabelHMinutes(labelHMinutes);
            mediator.RegisterLabelHHours(labelHHours);
            mediator.RegisterLabelHours(labelHours);
            mediator.RegisterLabelProject(labelProject);
            mediator.RegisterLabelType(labelType);
            mediator.RegisterLabelDate(labelDate);
            mediator.RegisterTabPageRecurrence(tabPageRecurrence);
            mediator.RegisterLabelEndDate(labelEndDate);
            mediator.RegisterLabelStartDate(labelStartDate);
            mediator.RegisterPanelEntry(panelEntry);
            mediator.RegisterLabelComment(labelComment);
            mediator.RegisterCheckBoxRecording(checkBoxRecording);
        }

        #endregion Mediator 

        /// <summary>
        /// Passes a newly inserted project to the mediator. Any exception is reported to the user
        /// instead of going back to whoever sent the notification.
        /// </summary>
        public void NotifyInsertProject(Project project)
        {
            try
            {
                mediator.NotifyInsertProject(project);
            }
            catch (Exception ex)
            {
                // Both cancel buttons stay hidden for exactly as long as ErrorMessageBox.Show
                // takes to return. They are made visible again after it returns, whatever they
                // showed before.
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
                ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
            }
        }

        /// <summary>
        /// Passes an updated project to the mediator, with the same error handling as the insert
        /// notification.
        /// </summary>
        public void NotifyUpdateProject(Project project)
        {
            try
            {
                mediator.NotifyUpdateProject(project);
            }
            catch (Exception ex)
            {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
                ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
            }
        }

        /// <summary>
        /// A deleted project arrives only as its id, and the mediator receives that id unchanged.
        /// </summary>
        public void NotifyDeleteProject(int projectId)
        {
            try
            {
                mediator.NotifyDeleteProject(projectId);
            }
            catch (Exception ex)
            {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
                ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
            }
        }

        /// <summary>
        /// Passes a newly inserted task to the mediator. Exceptions are shown to the user, with the
        /// cancel buttons hidden meanwhile.
        /// </summary>
        public void NotifyInsertTask(Task task)
        {
            try
            {
                mediator.NotifyInsertTask(task);
            }
            catch (Exception ex)
            {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
                ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
            }
        }

        /// <summary>
        /// Passes an updated task to the mediator, with the same error handling as the other
        /// notifications.
        /// </summary>
        public void NotifyUpdateTask(Task task)
        {
            try
            {
                mediator.NotifyUpdateTask(task);
            }
            catch (Exception ex)
            {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
                ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
            }
        }

        /// <summary>
        /// A deleted task arrives only as its id, which goes to the mediator unchanged.
        /// </summary>
        public void NotifyDeleteTask(int taskId)
        {
            try
            {
                mediator.NotifyDeleteTask(taskId);
            }
            catch (Exception ex)
            {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
                ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
            }
        }

		/// <summary>
		/// Disposes each control listed here, whatever the value of disposing, and only then calls
		/// the base class. The main menu, the three menu items and the two tab pages are not in
		/// this list.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			this.tabControlEntry.Dispose();
			this.dateTimePickerDate.Dispose();
			this.dateTimePickerStartDate.Dispose();
			this.dateTimePickerEndDate.Dispose();
            this.labelHMinutes.Dispose();
            this.numericTextBoxHMinutes.Dispose();
            this.numericTextBoxHHours.Dispose();
            this.labelHHours.Dispose();
            this.labelHours.Dispose();
			this.comboBoxProject.Dispose();
            this.labelProject.Dispose();
            this.labelType.Dispose();
            this.radioButtonReported.Dispose();
			this.radioButtonScheduled.Dispose();
            this.labelDate.Dispose();
            this.labelComment.Dispose();
			this.textBoxComment.Dispose();
			this.checkBoxRecurrence.Dispose();
			this.comboBoxTask.Dispose();
			this.labelTask.Dispose();
			this.checkBoxSunday.Dispose();
			this.checkBoxSaturday.Dispose();
			this.checkBoxFriday.Dispose();
			this.checkBoxThursday.Dispose();
			this.checkBoxWednesday.Dispose();
			this.checkBoxTuesday.Dispose();
			this.checkBoxMonday.Dispose();
			this.labelEndDate.Dispose();
            this.labelStartDate.Dispose();
			this.pictureBoxRecurring.Dispose();
            this.cancelButtonGeneral.Dispose();
            this.cancelButtonRecurrence.Dispose();
            this.checkBoxRecording.Dispose();
			this.panelEntry.Dispose();
			this.inputPanel.Dispose();
		
			// The base Form cleanup runs last, after the controls above have been disposed.
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Creates the controls, then sets their parents, texts, formats, default states and event
		/// handlers in one pass. No positions or sizes are set here.
		/// </summary>
		private void InitializeComponents()
		{
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.tabControlEntry = new System.Windows.Forms.TabControl();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.labelTask = new System.Windows.Forms.Label();
            this.comboBoxTask = new System.Windows.Forms.ComboBox();
            this.labelHMinutes = new System.Windows.Forms.Label();
            this.numericTextBoxHMinutes = new LORVORIX.MPE.UI.NumericTextBox();
            this.numericTextBoxHHours = new LORVORIX.MPE.UI.NumericTextBox();
            this.labelHHours = new System.Windows.Forms.Label();
            this.labelHours = new System.Windows.Forms.Label();
            this.comboBoxProject = new System.Windows.Forms.ComboBox();
            this.labelProject = new System.Windows.Forms.Label();
            this.labelType = new System.Windows.Forms.Label();
            this.radioButtonReported = new System.Windows.Forms.RadioButton();
            this.radioButtonScheduled = new System.Windows.Forms.RadioButton();
            this.labelDate = new System.Windows.Forms.Label();
            this.textBoxComment = new System.Windows.Forms.TextBox();
            this.tabPageRecurrence = new System.Windows.Forms.TabPage();
            this.labelEndDate = new System.Windows.Forms.Label();
            this.labelStartDate = new System.Windows.Forms.Label();
            this.checkBoxSunday = new System.Windows.Forms.CheckBox();
            this.checkBoxSaturday = new System.Windows.Forms.CheckBox();
            this.checkBoxFriday = new System.Windows.Forms.CheckBox();
            this.checkBoxThursday = new System.Windows.Forms.CheckBox();
            this.checkBoxWednesday = new System.Windows.Forms.CheckBox();
            this.checkBoxTuesday = new System.Windows.Forms.CheckBox();
            this.checkBoxMonday = new System.Windows.Forms.CheckBox();
            this.checkBoxRecurrence = new System.Windows.Forms.CheckBox();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.pictureBoxRecurring = new System.Windows.Forms.PictureBox();
            this.dateTimePickerDate = new LORVORIX.MPE.UI.DateTimePicker();
            this.dateTimePickerStartDate = new LORVORIX.MPE.UI.DateTimePicker();
            this.dateTimePickerEndDate = new LORVORIX.MPE.UI.DateTimePicker();
            this.cancelButtonGeneral = new LORVORIX.MPE.UI.CancelButton();
            this.cancelButtonRecurrence = new LORVORIX.MPE.UI.CancelButton();
            this.panelEntry = new System.Windows.Forms.Panel();
            this.labelComment = new System.Windows.Forms.Label();
            this.menuItemTools = new System.Windows.Forms.MenuItem();
            this.menuItemProjects = new System.Windows.Forms.MenuItem();
            this.menuItemTasks = new System.Windows.Forms.MenuItem();
            this.checkBoxRecording = new System.Windows.Forms.CheckBox();
            // 
            // menuItemProjects
            // 
            this.menuItemProjects.Text = "Projects...";
            // The two Tools menu entries ask the mediator to show the project list or the task
            // list.
            this.menuItemProjects.Click += new System.EventHandler(this.menuItemProjects_Click);
            // 
            // menuItemTasks
            // 
            this.menuItemTasks.Text = "Tasks...";
            this.menuItemTasks.Click += new System.EventHandler(this.menuItemTasks_Click);
            // 
            // menuItemTools
            // 
            this.menuItemTools.MenuItems.Add(this.menuItemProjects);
            // Both entries go under a single Tools item, which becomes the only top-level item of
            // mainMenu.
            this.menuItemTools.MenuItems.Add(this.menuItemTasks);
            this.menuItemTools.Text = "Tools";
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemTools);
            // 
            // inputPanel
            // 
            this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Parent = this.tabControlEntry;
            // 
            // tabPageRecurrence
            // 
            this.tabPageRecurrence.Parent = this.tabControlEntry;
            // 
            // tabControlEntry
            // 
            this.tabControlEntry.SelectedIndex = 0;
            // Changing tabs makes the mediator close every open drop-down, so no list from one tab
            // stays open over the other.
            this.tabControlEntry.SelectedIndexChanged += new System.EventHandler(this.tabControlEntry_SelectedIndexChanged);
            // 
            // cancelButtonGeneral
            // 
            this.cancelButtonGeneral.Parent = this.tabPageGeneral;
            // 
            // labelDate
            // 
            this.labelDate.Parent = this.tabPageGeneral;
            // 
            // dateTimePickerDate
            // 
            this.dateTimePickerDate.Parent = this.tabPageGeneral;
            // 
            // labelType
            // 
            this.labelType.Parent = this.tabPageGeneral;
            // 
            // radioButtonReported
            // 
            this.radioButtonReported.Parent = this.tabPageGeneral;
            // 
            // radioButtonScheduled
            // 
            this.radioButtonScheduled.Parent = this.tabPageGeneral;
            // 
            // labelProject
            // 
            this.labelProject.Parent = this.tabPageGeneral;
            // 
            // comboBoxProject
            // 
            this.comboBoxProject.Parent = this.tabPageGeneral;
            // 
            // labelTask
            // 
            this.labelTask.Parent = this.tabPageGeneral;
            // 
            // comboBoxTask
            // 
            this.comboBoxTask.Parent = this.tabPageGeneral;
            // 
            // labelHours
            // 
            this.labelHours.Parent = this.tabPageGeneral;
            // 
            // numericTextBoxHHours
            // 
            this.numericTextBoxHHours.Parent = this.tabPageGeneral;
            // 
            // labelHHours
            // 
            this.labelHHours.Parent = this.tabPageGeneral;
            // 
            // numericTextBoxHMinutes
            // 
            this.numericTextBoxHMinutes.Parent = this.tabPageGeneral;
            // 
            // labelHMinutes
            // 
            this.labelHMinutes.Parent = this.tabPageGeneral;
            // 
            // labelComment
            // 
            this.labelComment.Parent = this.tabPageGeneral;
            // 
            // textBoxComment
            // 
            this.textBoxComment.Parent = this.tabPageGeneral;
            // 
            // checkBoxRecording
            // 
            this.checkBoxRecording.Parent = this.tabPageGeneral;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Text = "General";
            // 
            // labelComment
            // 
            this.labelComment.Text = "Note:";
            // 
            // labelTask
            // 
            this.labelTask.Text = "Task:";
            // 
            // labelHMinutes
            // 
            this.labelHMinutes.Text = "min";
            // 
            // numericTextBoxHMinutes
            // 
            this.numericTextBoxHMinutes.Format = new LORVORIX.MPE.UI.MinuteFormat();
            // With MaxLength 2, at most two characters can be typed here, for example 45 and never
            // 120. What counts as a valid value is left to MinuteFormat.
            this.numericTextBoxHMinutes.MaxLength = 2;
            // 
            // numericTextBoxHHours
            // 
            this.numericTextBoxHHours.Format = new LORVORIX.MPE.UI.IntegerFormat();
            // Two characters also cap the hours field, so a single entry can be typed as at most
            // 99 h plus the minutes.
            this.numericTextBoxHHours.MaxLength = 2;
            // 
            // labelHHours
            // 
            this.labelHHours.Text = "h";
            // 
            // labelHours
            // 
            this.labelHours.Text = "Hours:";
            // 
            // labelProject
            // 
            this.labelProject.Text = "Project:";
            // 
            // labelType
            // 
            this.labelType.Text = "Type:";
            // 
            // radioButtonReported
            // 
            this.radioButtonReported.Checked = true;
            // Reported starts checked, so a new form shows the Reported type until the mediator
            // changes the radio buttons.
            this.radioButtonReported.Text = "Reported";
            // 
            // radioButtonScheduled
            // 
            this.radioButtonScheduled.Text = "Scheduled";
            // 
            // labelDate
            // 
            this.labelDate.Text = "Date:";
            // 
            // textBoxComment
            // 
            this.textBoxComment.Multiline = true;
            // The note box is multiline and starts empty.
            this.textBoxComment.Text = "";
            // 
            // cancelButtonRecurrence
            // 
            this.cancelButtonRecurrence.Parent = this.tabPageRecurrence;
            // 
            // checkBoxRecurrence
            // 
            this.checkBoxRecurrence.Parent = this.tabPageRecurrence;
            // 
            // labelStartDate
            // 
            this.labelStartDate.Parent = this.tabPageRecurrence;
            // 
            // dateTimePickerStartDate
            // 
            this.dateTimePickerStartDate.Parent = this.tabPageRecurrence;
            // 
            // labelEndDate
            // 
            this.labelEndDate.Parent = this.tabPageRecurrence;
            // 
            // dateTimePickerEndDate
            // 
            this.dateTimePickerEndDate.Parent = this.tabPageRecurrence;
            // 
            // checkBoxMonday
            // 
            this.checkBoxMonday.Parent = this.tabPageRecurrence;
            // 
            // checkBoxTuesday
            // 
            this.checkBoxTuesday.Parent = this.tabPageRecurrence;
            // 
            // checkBoxWednesday
            // 
            this.checkBoxWednesday.Parent = this.tabPageRecurrence;
            // 
            // checkBoxThursday
            // 
            this.checkBoxThursday.Parent = this.tabPageRecurrence;
            // 
            // checkBoxFriday
            // 
            this.checkBoxFriday.Parent = this.tabPageRecurrence;
            // 
            // checkBoxSaturday
            // 
            this.checkBoxSaturday.Parent = this.tabPageRecurrence;
            // 
            // checkBoxSunday
            // 
            this.checkBoxSunday.Parent = this.tabPageRecurrence;
            // 
            // tabPageRecurrence
            // 
            this.tabPageRecurrence.Text = "Recurrence";
            // 
            // labelEndDate
            // 
            this.labelEndDate.Text = "End:";
            // 
            // labelStartDate
            // 
            this.labelStartDate.Text = "Start:";
            // 
            // checkBoxSunday
            // 
            this.checkBoxSunday.Enabled = false;
            // Saturday and Sunday start unchecked and disabled. Monday to Friday start checked and
            // disabled, so the default weekly pattern is the five working days.
            this.checkBoxSunday.Text = "Sun";
            // 
            // checkBoxSaturday
            // 
            this.checkBoxSaturday.Enabled = false;
            this.checkBoxSaturday.Text = "Sat";
            // 
            // checkBoxFriday
            // 
            this.checkBoxFriday.Checked = true;
            // Checked and CheckState are both set to checked, and the same pair is repeated for
            // each working day below.
            this.checkBoxFriday.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxFriday.Enabled = false;
            this.checkBoxFriday.Text = "Fri";
            // 
            // checkBoxThursday
            // 
            this.checkBoxThursday.Checked = true;
            this.checkBoxThursday.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxThursday.Enabled = false;
            this.checkBoxThursday.Text = "Thu";
            // 
            // checkBoxWednesday
            // 
            this.checkBoxWednesday.Checked = true;
            this.checkBoxWednesday.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxWednesday.Enabled = false;
            this.checkBoxWednesday.Text = "Wed";
            // 
            // checkBoxTuesday
            // 
            this.checkBoxTuesday.Checked = true;
            this.checkBoxTuesday.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxTuesday.Enabled = false;
            this.checkBoxTuesday.Text = "Tue";
            // 
            // checkBoxMonday
            // 
            this.checkBoxMonday.Checked = true;
            this.checkBoxMonday.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxMonday.Enabled = false;
            this.checkBoxMonday.Text = "Mon";
            // 
            // checkBoxRecurrence
            // 
            this.checkBoxRecurrence.Text = "Recurring entry";
            // CheckStateChanged fires on every change of state, including one made in code. A
            // value set by the mediator therefore also runs SetRecurrence.
            this.checkBoxRecurrence.CheckStateChanged += new System.EventHandler(this.checkBoxRecurrence_CheckStateChanged);
            // 
            // pictureBoxRecurring
            // 
            this.pictureBoxRecurring.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // The recurrence marker starts hidden on the General tab.
            this.pictureBoxRecurring.Visible = false;
            // 
            // cancelButtonGeneral
            // 
            this.cancelButtonGeneral.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // cancelButtonRecurrence
            // 
            this.cancelButtonRecurrence.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // dateTimePickerDate
            // 
            this.dateTimePickerDate.Format = LORVORIX.MPE.UI.DateTimePickerFormat.Short;
            // Each change to the entry date calls SetDate on the mediator, including a change the
            // mediator makes itself.
            this.dateTimePickerDate.ValueChanged += new System.EventHandler(this.dateTimePickerDate_ValueChanged);
            // 
            // dateTimePickerStartDate
            // 
            this.dateTimePickerStartDate.Format = LORVORIX.MPE.UI.DateTimePickerFormat.Short;
            // The start date begins disabled, like the end date and the weekday boxes. Unlike the
            // end date, changes to its value are passed to the mediator.
            this.dateTimePickerStartDate.Enabled = false;
            this.dateTimePickerStartDate.ValueChanged += new System.EventHandler(this.dateTimePickerStartDate_ValueChanged);
            // DropDown turns the input panel off and CloseUp turns it back on. The panel therefore
            // stays off while the calendar is open and returns after the calendar closes.
            this.dateTimePickerStartDate.CloseUp += new System.EventHandler(this.dateTimePickerStartDate_CloseUp);
            this.dateTimePickerStartDate.DropDown += new System.EventHandler(this.dateTimePickerStartDate_DropDown);
            // 
            // dateTimePickerEndDate
            // 
            this.dateTimePickerEndDate.Format = LORVORIX.MPE.UI.DateTimePickerFormat.Short;
            this.dateTimePickerEndDate.Enabled = false;
            // The end date only toggles the input panel. It has no ValueChanged handler, so
            // picking a new end date triggers no mediator call.
            this.dateTimePickerEndDate.CloseUp += new System.EventHandler(this.dateTimePickerEndDate_CloseUp);
            this.dateTimePickerEndDate.DropDown += new System.EventHandler(this.dateTimePickerEndDate_DropDown);
            // 
            // pictureBoxRecurring
            // 
            this.pictureBoxRecurring.Image = new System.Drawing.Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(EntryForm), "Recurring.gif"));
            // 
            // checkBoxRecording
            // 
            this.checkBoxRecording.Click += new System.EventHandler(this.checkBoxRecording_Click);
            // 
            // panelEntry
            // 
            this.panelEntry.Parent = this;
            // 
            // pictureBoxRecurring
            // 
            this.pictureBoxRecurring.Parent = this.tabPageGeneral;
            // 
            // tabControlEntry
            // 
            this.tabControlEntry.Parent = this.panelEntry;
            // 
            // Menu
            // 
            this.Menu = this.mainMenu;
            // 
            // EntryForm
            // 
            this.Closing += new System.ComponentModel.CancelEventHandler(this.EntryForm_Closing);
            // Four form-level events go to the mediator: Closing saves, GotFocus refreshes focus,
            // Closed restores the parent and Activated re-activates the form.
            this.GotFocus += new System.EventHandler(this.EntryForm_GotFocus);
            this.Closed += new System.EventHandler(this.EntryForm_Closed);
            this.Activated += new System.EventHandler(this.EntryForm_Activated);
        }

		#endregion

		/// <summary>
		/// Runs every time the form becomes active, not only the first time, so mediator.Activate
		/// may run many times during the form's life.
		/// </summary>
		private void EntryForm_Activated(object sender, System.EventArgs e)
		{
			try {
				mediator.Activate();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}

		/// <summary>
		/// Closing the form in any way, including through the mediator's own Quit, first tries
		/// SaveAndQuit.
		/// </summary>
		private void EntryForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try {
		        mediator.SaveAndQuit();
			}
			catch (Exception ex) {
                // Setting Cancel keeps the form open when saving fails, so the values entered stay
                // in the controls and the user can correct them.
                e.Cancel = true;
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}

		/// <summary>
		/// Asks the mediator to quit. Any exception is caught and nothing is shown, unlike the
		/// other handlers.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			try {
				mediator.Quit();
			}
			catch (Exception) {}
		}

		/// <summary>
		/// Runs after the form has closed and brings the parent form back to the front. Errors are
		/// ignored here because the form is already gone.
		/// </summary>
		private void EntryForm_Closed(object sender, System.EventArgs e)
		{
			try {
			    mediator.BringParentFormToFront();
			}
			catch (Exception) {}
		}

		/// <summary>
		/// Uses Click rather than a state-change event, so Record runs when the user clicks the
		/// box, and checking it from code does not call Record.
		/// </summary>
		private void checkBoxRecording_Click(object sender, System.EventArgs e)
		{
			try {
				mediator.Record();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}
	
		/// <summary>
		/// Runs on each change of the recurrence box's check state and lets the mediator update the
		/// recurrence controls.
		/// </summary>
		private void checkBoxRecurrence_CheckStateChanged(object sender, System.EventArgs e)
		{
			try {
				mediator.SetRecurrence();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}

		/// <summary>
		/// Reports the entry date's new value to the mediator after each change.
		/// </summary>
		private void dateTimePickerDate_ValueChanged(object sender, System.EventArgs e)
		{
			try {
				mediator.SetDate();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}

		/// <summary>
		/// Reports the recurrence start date's new value to the mediator.
		/// </summary>
		private void dateTimePickerStartDate_ValueChanged(object sender, System.EventArgs e)
		{
			try {
				mediator.SetStartDate();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}

		/// <summary>
		/// The start-date calendar has closed, so the input panel is turned back on.
		/// </summary>
		private void dateTimePickerStartDate_CloseUp(object sender, EventArgs e)
		{
			try {
				mediator.EnableInputPanel();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}

		/// <summary>
		/// The start-date calendar is opening, so the input panel is turned off first.
		/// </summary>
		private void dateTimePickerStartDate_DropDown(object sender, EventArgs e)
		{
			try {
				mediator.DisableInputPanel();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}

		/// <summary>
		/// The end-date calendar has closed, so the input panel is turned back on, as it is for the
		/// start date.
		/// </summary>
		private void dateTimePickerEndDate_CloseUp(object sender, EventArgs e)
		{
			try {
				mediator.EnableInputPanel();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}

		/// <summary>
		/// The end-date calendar is opening, so the input panel is turned off first.
		/// </summary>
		private void dateTimePickerEndDate_DropDown(object sender, EventArgs e)
		{
			try {
				mediator.DisableInputPanel();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}

		/// <summary>
		/// Closes every open drop-down whenever the selected tab changes.
		/// </summary>
		private void tabControlEntry_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try {
				mediator.CloseAllDropDown();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}

		/// <summary>
		/// Enabling or disabling the input panel runs the same mediator GotFocus routine as the
		/// form gaining focus. The form's focus handling therefore runs again after each change to
		/// the panel, including the changes the date pickers make.
		/// </summary>
		private void inputPanel_EnabledChanged(object sender, System.EventArgs e)
		{
			try {
				mediator.GotFocus();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}
	
		/// <summary>
		/// Sends the form's GotFocus event to the mediator, which the input panel's EnabledChanged
		/// event also does.
		/// </summary>
		private void EntryForm_GotFocus(object sender, System.EventArgs e)
		{
			try {
				mediator.GotFocus();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}

		/// <summary>
		/// Asks the mediator to show the project list. Changes made there can come back through the
		/// project observer methods above.
		/// </summary>
		private void menuItemProjects_Click(object sender, System.EventArgs e)
		{
			try {
				mediator.ShowProjects();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}

		/// <summary>
		/// Asks the mediator to show the task list. Changes made there can come back through the
		/// task observer methods above.
		/// </summary>
		private void menuItemTasks_Click(object sender, System.EventArgs e)
		{
			try {
				mediator.ShowTasks();
			}
			catch (Exception ex) {
                this.cancelButtonGeneral.Visible = false;
                this.cancelButtonRecurrence.Visible = false;
				ErrorMessageBox.Show(ex);
                this.cancelButtonGeneral.Visible = true;
                this.cancelButtonRecurrence.Visible = true;
			}
		}
	}
}
