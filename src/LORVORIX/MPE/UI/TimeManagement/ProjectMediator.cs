using System.Collections;
using Microsoft.WindowsCE.Forms;
using System.Windows.Forms;
using System;
using System.Drawing;
using System.Data;
using System.Reflection;
using LORVORIX.MPE;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.Util;
using LORVORIX.MPE.DataMapper;

namespace LORVORIX.MPE.UI.TimeManagement
{
	/// <summary>
	/// Lays out the project form for the current screen, loads and saves the project, and handles
	/// price editing in the task grid through a text box laid over the grid.
	/// </summary>
	public class ProjectMediator
	{
		// Interface controls
		private Form formProject;
		private TextBox textBoxName;
		private NumericTextBox numericTextBoxAmount;
		private NumericTextBox numericTextBoxPHHours;
		private NumericTextBox numericTextBoxPHMinutes;
		private CheckBox checkBoxInternal;
		private CheckBox checkBoxClosed;
		private TextBox textBoxDescription;
		private Label labelCurrency;
		private InputPanel inputPanel;
		private TabControl tabControlProject;
		private DataGrid dataGridTasks;
		private NumericTextBox numericTextBoxTaskPrice;
		private Form parentForm;
		private CancelButton cancelButtonGeneral;
		private CancelButton cancelButtonTasks;
		private TabPage tabPageGeneral;
		private Label labelAmount;
		private Label labelPHMinutes;
		private Label labelPHHours;
		private Label labelPH;
		private Label labelName;
		private TabPage tabPageTasks;
		private Panel panelProject;
		private Label labelDescription;
		private Label labelTasksPrice;
		// Other attributes
		private int editedTaskLine = -1; // Control variable.
		private int projectId;
		private VScrollBar vScrollBarTasks;
		private HScrollBar hScrollBarTasks;
		private bool editingTask;
		private bool vScrollBarEnabled;
		private bool hScrollBarEnabled;
		private bool dontUpdateInputPanel;
		/// <summary>
		/// Kept parallel to the rows of the grid's DataTable: entry i is the task id of row i. Rows
		/// and ids are always added and removed together.
		/// </summary>
		private ArrayList taskIds;
		/// <summary>
		/// Set by Quit so the Closing handler does not save a cancelled form.
		/// </summary>
		private bool dontSave;
		/// <summary>
		/// Blocks re-entry into SaveAndQuit. It is reset only when saving fails, so later Closing
		/// events after a successful save do nothing.
		/// </summary>
		private bool saving;
		private Screen currentScreen;
		private TaskNotifier taskNotifier;

		public ProjectMediator()
		{
		}

		/**************************************************************************
		 * 
		 * Public methods
		 * 
		 **************************************************************************/

		/// <summary>
		/// Initializes the ProjectMediator
		/// We are CREATING a new project, so we do not know the projectId yet, and we will
		/// save it when the user click on the OK button
		/// </summary>
		public void Init()
		{
			Activate();
			// Display the default symbol.
			labelCurrency.Text = CultureInfoSingleton.Current.NumberFormat.CurrencySymbol;
			// -1 makes SaveAndQuit insert a new project instead of updating one.
			projectId = -1; // Important.
			InitTasks(null);
			InitCommon();
		}

		/// <summary>
		/// Initializes the ProjectMediator
		/// We are EDITING an existing project, so we know the projectId and we will
		/// save it when the user click on the OK button
		/// </summary>
		/// <param name="projectId"></param>
		public void Init(int projectId)
		{
			Activate();
			// Display the default symbol.
			labelCurrency.Text = CultureInfoSingleton.Current.NumberFormat.CurrencySymbol;
			Project project = ProjectMapper.Load(projectId);
			this.projectId = projectId;
			textBoxName.Text = project.Name;
			numericTextBoxPHHours.IntegerValue = project.PlannedHours.NumberOfHours;
			numericTextBoxPHMinutes.IntegerValue = project.PlannedHours.NumberOfMinutes;
			numericTextBoxAmount.DoubleValue = project.Amount;
			checkBoxInternal.Checked = project.Internal;
			checkBoxClosed.Checked = project.Closed;
			textBoxDescription.Text = project.Description;
			InitTasks(project.TaskList);
			InitCommon();
		}

		/// <summary>
		/// Notified when the task is inserted in the tasks list
		/// </summary>
		public void NotifyInsertTask(Task task)
		{
			// The grid is rebuilt from the task list. ExtractTaskList carries over the prices
			// entered so far, and the new task gets a blank project price.
			InitTasks(ExtractTaskList());
		}

		/// <summary>
		/// Notified when the task is updated in the tasks list
		/// </summary>
		public void NotifyUpdateTask(Task task)
		{
			/* Update the row in the tasks list */
			for (int i = 0; i < this.taskIds.Count; i++) {
				// Project prices stay as they are. An id not in the grid is ignored.
				if ((int) this.taskIds[i] == task.Id) {
					DataTable tasksTable = (DataTable) this.dataGridTasks.DataSource;
					tasksTable.Rows[i]["Name"] = task.Name;
					tasksTable.Rows[i]["DefaultPrice"] = Formator.Format(task.Price);
					return;
				}
			}
		}

		/// <summary>
		/// Notified when the task is deleted from the tasks list
		/// </summary>
		public void NotifyDeleteTask(int taskId)
		{
			for (int i = 0; i < this.taskIds.Count; i++) {
				if ((int) this.taskIds[i] == taskId) {
					((DataTable) this.dataGridTasks.DataSource).Rows.RemoveAt(i);
					// The id is removed at the same index as the row, so the two stay aligned.
					this.taskIds.RemoveAt(i);
					return;
				}
			}
		}

		public void ShowTasks()
		{
			if (editingTask) {
				// The price overlay would otherwise stay up over the grid while the tasks form is
				// open.
				UnsetCurrentTask();
			}
			/* 
			 * Normally the onscreen keyboard is disabled when this function is called. However, if
			 * the input method was not disabled, we do it here. We want to do this here and not on
			 * the effective click event, because we have seen that the mobility test get crashed
			 * sometimes when the click event was being generated. In the new TasksForm the keyboard
			 * will be off, and we will set it back on when we return to the ProjectForm.
			 */
			if (!(currentScreen.Size == ScreenSize.Small &&
				(currentScreen.Orientation == ScreenOrientation.Landscape || currentScreen.IsSquare))) {
				inputPanel.Enabled = false;
			}
			// Modal: this returns only after the tasks form closes. The keyboard is turned back on
			// only on screens where it was turned off.
			FormManager.ShowDialogForm(formProject, new TasksForm(formProject));
			/* Restore onscreen keyboard */
			if (!(currentScreen.Size == ScreenSize.Small &&
				(currentScreen.Orientation == ScreenOrientation.Landscape || currentScreen.IsSquare))) {
				inputPanel.Enabled = true;
			}
		}

		/// <summary>
		/// Called when the Project form gets activated. Since this object is a singleton, the Init
		/// method is called only the first time the Project form is used, and here is where we set 
		/// all initialization that must be set anew every time the Form is shown. To avoid doing all
		/// this initialization at unneccesary times (notifyings or GotFocus events) we do it in this
		/// method, guarding against the possibility of being called twice when the Project is shown.
		/// </summary>
		public void Activate()
		{
			/* Poor man's event completion. The ProjectMediator and the TasksForm are singletons.
			 * However, the mediator maintains a reference to the TasksForm form that must be
			 * different in each case. Therefore, every time a Project form is about to be shown,
			 * the init method on ProjectMediator is always called. There is no way to tell if the
			 * form has previously been shown, or the call to show it is associated with a notifying
			 * event. We save the current screen size, and check if it is a different one. If so,
			 * all this initialization is made.
			 * This poor man's support for event completion should serve as a model if the same
			 * support is needed for other events. It should be simple to make a more generic version
			 * of this possibility.
			 */
			Screen screen = Screen.Current;
			// Runs only on the first call or after the screen changes. Repeated activations skip
			// the layout.
			if (this.currentScreen == null || !this.currentScreen.Equals(screen)) {
				Rectangle visibleDesktop = this.inputPanel.VisibleDesktop;
				// The tab pages are inset 4 pixels on each side: a 240-pixel screen gives pages
				// 232 wide.
				this.tabPageGeneral.Bounds = new Rectangle(4, 4, screen.Bounds.Width - 8, visibleDesktop.Height);
				this.tabPageTasks.Bounds = new Rectangle(4, 4, screen.Bounds.Width - 8, visibleDesktop.Height);

				this.labelName.Bounds = new Rectangle(4, 4, 70, 16);
				// The name box ends 28 pixels before the right edge, which leaves room for the
				// cancel button at width - 24. At width 240 the box spans 74 to 212 and the button
				// 216 to 237.
				this.textBoxName.Bounds = new Rectangle(74, 2, visibleDesktop.Width - 102, 20);
				this.labelPH.Bounds = new Rectangle(4, 26, 70, 16);
				this.numericTextBoxPHHours.Bounds = new Rectangle(74, 24, 64, 20);
				this.labelPHHours.Bounds = new Rectangle(142, 26, 12, 16);
				this.numericTextBoxPHMinutes.Bounds = new Rectangle(154, 24, 20, 20);
				this.labelPHMinutes.Bounds = new Rectangle(178, 26, 24, 16);
				this.checkBoxInternal.Bounds = new Rectangle(74, 48, 64, 16);
				this.labelAmount.Bounds = new Rectangle(4, 70, 70, 16);
				this.numericTextBoxAmount.Bounds = new Rectangle(74, 68, 100, 20);
				this.labelCurrency.Bounds = new Rectangle(178, 70, 40, 16);
				this.checkBoxClosed.Bounds = new Rectangle(74, 90, 64, 20);
				this.labelDescription.Bounds = new Rectangle(4, 114, 70, 16);
				this.labelTasksPrice.Bounds = new Rectangle(4, 4, 70, 16);
				this.numericTextBoxTaskPrice.Bounds = new Rectangle(44, 160, 52, 20);
				this.cancelButtonGeneral.Bounds = new Rectangle(visibleDesktop.Width - 24, 0, 21, 21);
				this.cancelButtonTasks.Bounds = new Rectangle(visibleDesktop.Width - 24, 0, 21, 21);
				this.currentScreen = screen;
			}
		}

		/// <summary>
		/// Called when the Project form gets the focus. Notice that this is the first event that
		/// is associated with the project form, and the Init() methods is called before this.
		/// </summary>
		public void GotFocus()
		{
			// Skipped while the mediator itself is toggling the input panel. Otherwise the
			// controls are fitted to the desktop left visible by the keyboard.
			if (!this.dontUpdateInputPanel) {
				Screen screen = Screen.Current;
				Rectangle visibleDesktop = screen.GetVisibleDesktop(this.inputPanel);
				int offset = screen.Offset;

				/* Set new bounds for the controls */
				this.textBoxDescription.Bounds = new Rectangle(74, 112, visibleDesktop.Width - 78, visibleDesktop.Height - 138);
				this.dataGridTasks.Bounds = new Rectangle(4, 24, visibleDesktop.Width - 8, visibleDesktop.Height - 50);
				this.tabControlProject.Bounds = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 1 + offset);
				this.panelProject.Bounds = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 1);

				if (editingTask) {
					// The grid has just been resized, so the price box is moved back over the
					// edited cell.
					SetTextBoxTaskPriceLocation();
				}
			}
		}

		public void SaveAndQuit()
		{
			if (!dontSave && !saving) {
				this.saving = true;
				try {
					if (editingTask) {
						// Ends editing before the task prices are read from the grid.
						UnsetCurrentTask();
					}
					if (this.textBoxName.Text.Trim().Length == 0) {
						// This propagates to ProjectForm_Closing, which cancels the close.
						throw new InvalidNameException();
					}
					Project project = new Project();
					project.Id = projectId;
					project.Name = textBoxName.Text;
					project.PlannedHours = Hours.Parse(numericTextBoxPHHours.IntegerValue, numericTextBoxPHMinutes.IntegerValue);
					project.Amount = numericTextBoxAmount.DoubleValue;
					project.Internal = checkBoxInternal.Checked;
					project.Closed = checkBoxClosed.Checked;
					project.Description = textBoxDescription.Text;
					project.TaskList = ExtractTaskList();
					// -1 comes only from Init() for a new project.
					if (projectId == -1) {
						ProjectMapper.Insert(project);
						ProjectNotifier.Insert(project);
					} else {
						ProjectMapper.Update(project);
						ProjectNotifier.Update(project);
					}
					// Disable input panel. This must be done before hiding the ProjectForm
					// because otherwise in a square format with the Participant Pocket only,
					// the input panel would be left there in the main screen.
					if (inputPanel.Enabled) {
						this.dontUpdateInputPanel = true;
						inputPanel.Enabled = false;
						this.dontUpdateInputPanel = false;
					}

					// Unsubscribe as TaskObserver
					taskNotifier.Unregister((TaskObserver) this.formProject);
				} catch (Exception e) {
					// Clears the flag so the user can retry after correcting the input. The
					// exception is passed on so the close is cancelled.
					saving = false;
					throw e;
				}
			}
		}

		public void Quit()
		{
			this.dontSave = true; // Prevent double call when exiting the application from this form.
			// Disable input panel
			if (inputPanel.Enabled) {
				this.dontUpdateInputPanel = true;
				inputPanel.Enabled = false;
				this.dontUpdateInputPanel = false;
			}

			// Unsubscribe as TaskObserver
			taskNotifier.Unregister((TaskObserver) this.formProject);
			// Close still raises Closing. dontSave, set above, makes SaveAndQuit skip the save.
			formProject.Close();
		}

		public void BringParentFormToFront()
		{
			parentForm.BringToFront();
		}

		public void SetInternal()
		{
			// An internal project has its amount forced to 0 and locked. Unchecking the box only
			// unlocks it and keeps the 0.
			if (checkBoxInternal.Checked) {
				numericTextBoxAmount.DoubleValue = 0;
				numericTextBoxAmount.Enabled = false;
			} else {
				numericTextBoxAmount.Enabled = true;
			}
		}

		public void UpdateRowAndFormatTaskPrice()
		{
			if (editingTask) {
				int currentRowIndex = dataGridTasks.CurrentRowIndex;
				// A zero price blanks the cell, so ExtractTaskList leaves the task out of the
				// project.
				if (numericTextBoxTaskPrice.DoubleValue == 0) {
					// Delete.
					dataGridTasks[editedTaskLine, 2] = "";
				} else {
					// Insert or Update.
					dataGridTasks[editedTaskLine, 2] = Formator.Format(numericTextBoxTaskPrice.DoubleValue);
				}
				// Writing the cell may move the current row, so it is restored here.
				dataGridTasks.CurrentRowIndex = currentRowIndex;
			}
		}

		public void SetCurrentTask()
		{
			DataGridCell cell = dataGridTasks.CurrentCell;
			DataGrid.HitTestInfo hti;
			String priceString;
			Point point = dataGridTasks.PointToClient(Control.MousePosition);
			hti = dataGridTasks.HitTest(point.X, point.Y);
			// Editing starts only when no edit is running and the tap hits the current cell. Any
			// other tap ends the edit and restores the scroll bars to their saved state.
			if (!editingTask && hti.Row == cell.RowNumber && hti.Column == cell.ColumnNumber) {
				// Save the original values of these scrollbars so they can be set again later.
				vScrollBarEnabled = vScrollBarTasks.Enabled;
				hScrollBarEnabled = hScrollBarTasks.Enabled;
				/* 
				 * This mechanism allows editing the task price for all tasks. However, a better solution
				 * would be to create a separate form for edition. In that separate form, the association
				 * between price and task is unequivocal. In this way we would suppress the highly important
				 * assertion that the cell must be in column 2, and still we would have the possibility of
				 * editing all fields for the project tasks. 
				 */
				if (cell.ColumnNumber == 2) { // We use the Price column for editing. Other columns are protected.
					// Column 2 is the project price, the third column style.
					editedTaskLine = cell.RowNumber;
					SetTextBoxTaskPriceLocation();
					priceString = dataGridTasks[cell.RowNumber, cell.ColumnNumber].ToString();
					if (priceString.Trim().Length == 0) {
						this.numericTextBoxTaskPrice.DoubleValue = 0.0;
					} else {
						// Parses the text that Formator.Format wrote into the cell, so the two
						// must use matching formats.
						this.numericTextBoxTaskPrice.DoubleValue = Double.Parse(priceString);
					}
					numericTextBoxTaskPrice.Visible = true;
					numericTextBoxTaskPrice.Focus();
					numericTextBoxTaskPrice.SelectAll(); // In the hope that the OnScreen keyboard is on.
					editingTask = true;
				}
			} else {
				numericTextBoxTaskPrice.Visible = false;
				vScrollBarTasks.Enabled = vScrollBarEnabled;
				hScrollBarTasks.Enabled = hScrollBarEnabled;
				editingTask = false;
			}
		}

		public void UnsetCurrentTask()
		{
			numericTextBoxTaskPrice.Visible = false;
			// Unlike the else branch in SetCurrentTask, both bars are enabled whatever their saved
			// state.
			vScrollBarTasks.Enabled = true;
			hScrollBarTasks.Enabled = true;
			editingTask = false;
		}

		/**************************************************************************
		 * 
		 * Getters and setters
		 * 
		 **************************************************************************/
		public void RegisterFormProject(Form formProject) { this.formProject = formProject; }

		public void RegisterTextBoxName(TextBox textBoxName) { this.textBoxName = textBoxName; }

		public void RegisterNumericTextBoxAmount(NumericTextBox numericTextBoxAmount) { this.numericTextBoxAmount = numericTextBoxAmount; }

		public void RegisterNumericTextBoxPHHours(NumericTextBox numericTextBoxPHHours) { this.numericTextBoxPHHours = numericTextBoxPHHours; }

		public void RegisterNumericTextBoxPHMinutes(NumericTextBox numericTextBoxPHMinutes) { this.numericTextBoxPHMinutes = numericTextBoxPHMinutes; }

		public void RegisterCheckBoxInternal(CheckBox checkBoxInternal) { this.checkBoxInternal = checkBoxInternal; }

		public void RegisterCheckBoxClosed(CheckBox checkBoxClosed) { this.checkBoxClosed = checkBoxClosed; }

		public void RegisterTextBoxDescription(TextBox textBoxDescription) { this.textBoxDescription = textBoxDescription; }

		public void RegisterLabelCurrency(Label labelCurrency) { this.labelCurrency = labelCurrency; }

		public void RegisterInputPanel(InputPanel inputPanel) { this.inputPanel = inputPanel; }

		public void RegisterTabControlProject(TabControl tabControlProject) { this.tabControlProject = tabControlProject; }

		public void RegisterCancelButtonGeneral(CancelButton cancelButtonGeneral) { this.cancelButtonGeneral = cancelButtonGeneral; }

		public void RegisterCancelButtonTasks(CancelButton cancelButtonTasks) { this.cancelButtonTasks = cancelButtonTasks; }

		public void RegisterDataGridTasks(DataGrid dataGridTasks) { this.dataGridTasks = dataGridTasks; }

		public void RegisterNumericTextBoxTaskPrice(NumericTextBox numericTextBoxTaskPrice) { this.numericTextBoxTaskPrice = numericTextBoxTaskPrice; }

		public void RegisterParentForm(Form parentForm) { this.parentForm = parentForm; }

		public void RegisterTabPageGeneral(TabPage tabPageGeneral) { this.tabPageGeneral = tabPageGeneral; }

		public void RegisterLabelAmount(Label labelAmount) { this.labelAmount = labelAmount; }

		public void RegisterLabelPHMinutes(Label labelPHMinutes) { this.labelPHMinutes = labelPHMinutes; }

		public void RegisterLabelPHHours(Label labelPHHours) { this.labelPHHours = labelPHHours; }

		public void RegisterLabelPH(Label labelPH) { this.labelPH = labelPH; }

		public void RegisterLabelName(Label labelName) { this.labelName = labelName; }

		public void RegisterTabPageTasks(TabPage tabPageTasks) { this.tabPageTasks = tabPageTasks; }

		public void RegisterPanelProject(Panel panelProject) { this.panelProject = panelProject; }

		public void RegisterLabelDescription(Label labelDescription) { this.labelDescription = labelDescription; }

		public void RegisterLabelTasksPrice(Label labelTasksPrice) { this.labelTasksPrice = labelTasksPrice; }

		/**************************************************************************
		 * 
		 * Private methods
		 * 
		 **************************************************************************/
		private void InitCommon()
		{
			this.vScrollBarEnabled = true;
			this.hScrollBarEnabled = true;
			// Reads private fields of the DataGrid by name. If a field is not found, GetField
			// returns null and this line throws.
			vScrollBarTasks = (VScrollBar) dataGridTasks.GetType().GetField("vert_scrollbar", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField).GetValue(dataGridTasks);
			hScrollBarTasks = (HScrollBar) dataGridTasks.GetType().GetField("horiz_scrollbar", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField).GetValue(dataGridTasks);

			// Relies on currentScreen having been set by the Activate call that Init makes first.
			// The keyboard stays off on small landscape or square screens.
			if (!inputPanel.Enabled) {
				if (!(currentScreen.Size == ScreenSize.Small &&
					(currentScreen.Orientation == ScreenOrientation.Landscape || currentScreen.IsSquare))) {
					this.dontUpdateInputPanel = true;
					inputPanel.Enabled = true; // Enable input panel
					this.dontUpdateInputPanel = false;
				}
			}

			/*
			 * Observer pattern:
			 */
			// Subscribe as TaskObserver
			taskNotifier = new TaskNotifier();
			// Paired with the Unregister calls in SaveAndQuit and Quit.
			taskNotifier.Register((TaskObserver) this.formProject);

			textBoxName.Focus();
		}

		private void InitTasks(ProjectTaskList tasks)
		{
			// Replaced together with the DataTable, so the ids stay aligned with the new rows.
			this.taskIds = new ArrayList();
			DataTable dataGridTable = new DataTable();
			dataGridTable.Columns.Add("Id", typeof(int));
			dataGridTable.Columns.Add("Name", typeof(string));
			dataGridTable.Columns.Add("DefaultPrice", typeof(string));
			dataGridTable.Columns.Add("ProjectPrice", typeof(string));
			DataRow dataGridRow;
			// One row per task in the selector list, in its order. The project price is blank for
			// tasks the project does not list.
			DataTable tasksTable = TaskMapper.LoadSelectorList().Tables[0];
			foreach (DataRow row in tasksTable.Rows) {
				dataGridRow = dataGridTable.NewRow();
				int taskId = (int) row["Id"];
				dataGridRow["Id"] = taskId;
				dataGridRow["Name"] = row["Name"];
				dataGridRow["DefaultPrice"] = Formator.Format((double) row["Price"]);
				if (tasks == null) {
					dataGridRow["ProjectPrice"] = "";
				} else {
					int taskPos = FindTaskPos(taskId, tasks);
					if (taskPos == -1) {
						dataGridRow["ProjectPrice"] = "";
					} else {
						dataGridRow["ProjectPrice"] = Formator.Format(tasks[taskPos].Price);
					}
				}
				/*
				 * Save the task id in the same position of the task line so it can be retrieved later.
				 * This information is hidden in the grid and the user need not know about it, it is
				 * just control information.
				 */
				taskIds.Add(taskId);
				dataGridTable.Rows.Add(dataGridRow);
			}
			dataGridTasks.DataSource = dataGridTable;
		}

		/// <summary>
		/// Find the task sequence in the list of existing tasks.
		/// </summary>
		private int FindTaskPos(int taskId, ProjectTaskList tasks)
		{
			for (int i = 0; i < tasks.Count; i++) {
				if (tasks[i].TaskId == taskId) {
					return i;
				}
			}
			return -1;
		}

		private void EnsureRowVisible(DataGrid dataGrid, int row)
		{
			// Now check to see if we're scrolled out.
			int m_irowVisibleFirst = (int) dataGrid.GetType().GetField("first_visible_row", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField).GetValue(dataGridTasks);
			// First row 3 with 5 visible rows makes rows 3 to 7 visible.
			int m_irowVisibleLast = m_irowVisibleFirst - 1 + (int) dataGrid.GetType().GetField("visible_row_count", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField).GetValue(dataGridTasks);
			if (row < m_irowVisibleFirst || row > m_irowVisibleLast) {
				// Sets the bar to the row index, so the row scrolls to the top of the view.
				vScrollBarTasks.Value = row;
			}
			if (hScrollBarTasks.Value < hScrollBarTasks.Maximum) {
				// Scrolls fully right, where the project price column is.
				hScrollBarTasks.Value = hScrollBarTasks.Maximum;
			}
		}

		private void SetTextBoxTaskPriceLocation()
		{
			DataGridCell currentCell = dataGridTasks.CurrentCell;
			/* 
			 * We call EnsureRowVisible to avoid calling Edit when the View is Scrolled off the
			 * Current Cell, which causes problems !!!
			 */
			EnsureRowVisible(dataGridTasks, currentCell.RowNumber);
			Rectangle controlBounds = dataGridTasks.GetCellBounds(currentCell.RowNumber, currentCell.ColumnNumber);
			// Cell bounds are relative to the grid. They go through screen coordinates into the
			// form's client coordinates.
			numericTextBoxTaskPrice.Bounds = formProject.RectangleToClient(dataGridTasks.RectangleToScreen(controlBounds));
			vScrollBarTasks.Enabled = false;
			hScrollBarTasks.Enabled = false;
		}

		private ProjectTaskList ExtractTaskList()
		{
			ProjectTaskList tasks = new ProjectTaskList();
			DataTable projectTaskList = (DataTable) dataGridTasks.DataSource;
			ProjectTask projectTask;
			string projectPrice;
			for (int i = 0; i<projectTaskList.Rows.Count; i++) {
				projectPrice = (string) projectTaskList.Rows[i]["ProjectPrice"];
				// A blank price means the task is not part of the project.
				if (projectPrice.Trim().Length != 0) {
					projectTask = new ProjectTask();
					projectTask.TaskId = (int) taskIds[i];
					projectTask.Price = Double.Parse(projectPrice);
					tasks.Add(projectTask);
				}
			}
			return tasks;
		}
	}

	public class ProjectNotifier
	{
		/// <summary>
		/// Static, so every notifier instance shares a single list of observers.
		/// </summary>
		private static ArrayList observers = new ArrayList();

		public ProjectNotifier()
		{
		}

		public static void Insert(Project project)
		{
			// The count is taken before the loop, so an observer added during a notification is
			// not called in that round.
			int observersCount = observers.Count;
			for (int i = 0; i<observersCount; i++) {
				ProjectObserver observer = (ProjectObserver) observers[i];
				observer.NotifyInsertProject(project);
			}
		}

		public static void Update(Project project)
		{
			int observersCount = observers.Count;
			for (int i = 0; i<observersCount; i++) {
				ProjectObserver observer = (ProjectObserver) observers[i];
				observer.NotifyUpdateProject(project);
			}
		}

		public static void Delete(int projectId)
		{
			int observersCount = observers.Count;
			for (int i = 0; i<observersCount; i++) {
				ProjectObserver observer = (ProjectObserver) observers[i];
				observer.NotifyDeleteProject(projectId);
			}
		}

		public void Register(ProjectObserver observer)
		{
			observers.Add(observer);
		}

		public void Unregister(ProjectObserver observer)
		{
			observers.Remove(observer);
		}
	}
}
