/*
 * Shows the list of tasks and lets the user add, edit or delete one, passing every action to a
 * TasksMediator. As a TaskObserver, the form is registered with TaskNotifier by the mediator's
 * Init and unregistered when the form closes, so saves and deletes made through TaskMediator and
 * TasksMediator refresh this list. Each event and notification handler catches exceptions and
 * shows them in an error box.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class TasksForm : Form, TaskObserver
	{
		private ColumnHeader columnHeaderName;
		private MainMenu mainMenu;
		private InputPanel inputPanel;
		private ContextMenu contextMenu;
		private ListView listViewTasks;
		private MenuItem menuItemMainAddTask;
		private MenuItem menuItemContextModifyTask;
		private MenuItem menuItemContextDeleteTask;
		private ColumnHeader columnHeaderPrice;
		private Panel panelTasks;

		private TasksMediator mediator;

		public TasksForm(Form parentForm) : base()
		{
			/* Required for Windows Form Designer support */
			InitializeComponents();

			// All controls are registered before Init, which lays out the columns, loads the list
			// and uses the form itself as the observer.
			mediator = new TasksMediator();
			mediator.RegisterFormTasks(this);
			mediator.RegisterListViewTasks(listViewTasks);
			mediator.RegisterMenuItemContextModifyTask(menuItemContextModifyTask);
			mediator.RegisterMenuItemContextDeleteTask(menuItemContextDeleteTask);
			mediator.RegisterInputPanel(inputPanel);
			mediator.RegisterParentForm(parentForm);
			mediator.RegisterPanelTasks(panelTasks);
			mediator.RegisterColumnHeaderName(columnHeaderName);
			mediator.RegisterColumnHeaderPrice(columnHeaderPrice);

			mediator.Init();
		}

		protected override void Dispose(bool disposing)
		{
			this.listViewTasks.Dispose();
			this.panelTasks.Dispose();

			this.inputPanel.Dispose();
			base.Dispose(disposing);
		}

		#region TaskObserver interface
		/// <summary>
		/// A failure here is shown and stopped in this form. It does not travel back through
		/// TaskNotifier into the code that saved or deleted the task, such as
		/// TaskMediator.SaveAndQuit.
		/// </summary>
		public void NotifyInsertTask(Task task)
		{
			try
			{
				mediator.NotifyInsertTask(task);
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		public void NotifyUpdateTask(Task task)
		{
			try
			{
				mediator.NotifyUpdateTask(task);
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		public void NotifyDeleteTask(int taskId)
		{
			try
			{
				mediator.NotifyDeleteTask(taskId);
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		#endregion

		/// <summary>
		/// InitializeComponents
		/// </summary>
		private void InitializeComponents()
		{
			this.listViewTasks = new ListView();
			this.columnHeaderName = new ColumnHeader();
			this.columnHeaderPrice = new ColumnHeader();
			this.contextMenu = new ContextMenu();
			this.menuItemContextModifyTask = new MenuItem();
			this.menuItemContextDeleteTask = new MenuItem();
			this.mainMenu = new MainMenu();
			this.menuItemMainAddTask = new MenuItem();
			this.inputPanel = new InputPanel();
			this.panelTasks = new Panel();

			/*
			 * ListViewTasks
			*/
			listViewTasks.Columns.Add(columnHeaderName);
			listViewTasks.Columns.Add(columnHeaderPrice);
			listViewTasks.ContextMenu = contextMenu;
			// Uses Details view with full-row selection. The mediator sizes the Name column to
			// follow the screen and keeps Price at 70 wide.
			listViewTasks.FullRowSelect = true;
			listViewTasks.View = View.Details;
			listViewTasks.SelectedIndexChanged += new EventHandler(listViewTasks_SelectedIndexChanged);

			/*
			 * ColumnHeaderName
			 */
			columnHeaderName.Text = "Name";

			/*
			 * ColumnHeaderPrice
			 */
			columnHeaderPrice.Text = "Price";
			columnHeaderPrice.TextAlign = HorizontalAlignment.Right;

			/*
			 * ContextMenu
			 */
			contextMenu.MenuItems.Add(menuItemContextModifyTask);
			contextMenu.MenuItems.Add(menuItemContextDeleteTask);

			// Edit and Delete start disabled, and SetTask enables them only while exactly one row
			// is selected.
			menuItemContextModifyTask.Enabled = false;
			menuItemContextModifyTask.Text = "Edit...";
			menuItemContextModifyTask.Click += new EventHandler(menuItemContextModifyTask_Click);

			menuItemContextDeleteTask.Enabled = false;
			menuItemContextDeleteTask.Text = "Delete";
			menuItemContextDeleteTask.Click += new EventHandler(menuItemContextDeleteTask_Click);

			/*
			 * MainMenu
			 * */
			mainMenu.MenuItems.Add(menuItemMainAddTask);

			menuItemMainAddTask.Text = "New";
			menuItemMainAddTask.Click += new EventHandler(menuItemMainAddTask_Click);

			/*
			 * InputPanel
			 */
			inputPanel.EnabledChanged += new EventHandler(inputPanel_EnabledChanged);

			// The list fills panelTasks, which the mediator sizes in GotFocus.
			listViewTasks.Parent = panelTasks;
			panelTasks.Parent = this;

			// 
			// TasksForm
			// 
			this.Menu = this.mainMenu;
			this.Text = "";
			this.GotFocus += new EventHandler(TasksForm_GotFocus);
			this.Closed += new System.EventHandler(this.TasksForm_Closed);
			this.Activated += new EventHandler(TasksForm_Activated);
		}
		
		#region Events
		/// <summary>
		/// Opens the task dialog for a new task. The list is refreshed by the insert notification,
		/// not here.
		/// </summary>
		private void menuItemMainAddTask_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.AddTask();
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Does nothing unless exactly one row is selected.
		/// </summary>
		private void menuItemContextModifyTask_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.ModifyTask();
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Asks for confirmation before deleting, and the list is reloaded by the delete
		/// notification.
		/// </summary>
		private void menuItemContextDeleteTask_Click(object sender, System.EventArgs e)
		{
			try
			{
				mediator.DeleteTask();
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		private void listViewTasks_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				mediator.SetTask();
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		private void inputPanel_EnabledChanged(object sender, EventArgs e)
		{
			try
			{
				mediator.GotFocus();
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		private void TasksForm_GotFocus(object sender, EventArgs e)
		{
			try
			{
				mediator.GotFocus();
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Unregisters the form from TaskNotifier so a closed form stops getting notifications,
		/// then raises the parent form.
		/// </summary>
		private void TasksForm_Closed(object sender, System.EventArgs e)
		{
			try
			{
				mediator.Close();
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// The column layout is redone only when the screen has changed since the last activation.
		/// </summary>
		private void TasksForm_Activated(object sender, EventArgs e)
		{
			try
			{
				mediator.Activate();
			}
			catch (Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		#endregion
	}
}
