/*
 * Holds the behaviour of the task list. It loads tasks from TaskMapper into the list view and
 * keeps a parallel list of task ids. It enables edit and delete for a single selection, opens the
 * task dialog, and reloads the list when TaskNotifier reports a change. Init registers the form as
 * an observer and Close unregisters it, so Close must follow Init.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class TasksMediator 
	{
		private Form formTasks;
		private ListView listViewTasks;
		private MenuItem menuItemContextModifyTask;
		private MenuItem menuItemContextDeleteTask;
		private InputPanel inputPanel;
		private Form parentForm;
		private Panel panelTasks;
		private ColumnHeader columnHeaderName;
		private ColumnHeader columnHeaderPrice;

		/// <summary>
		/// taskIds[i] is the Id of the task shown in list row i. LoadTasks rebuilds both together
		/// so the indexes stay aligned.
		/// </summary>
		private ArrayList taskIds;
		private Screen currentScreen;
		private TaskNotifier taskNotifier;

		public TasksMediator()
		{
			this.taskIds = new ArrayList();
		}

		public void Init()
		{
			Activate();
			LoadTasks(-1);

			taskNotifier = new TaskNotifier();
			taskNotifier.Register((TaskObserver)formTasks);
		}

		public void SetTask()
		{
			if (listViewTasks.SelectedIndices.Count == 1)
			{
				menuItemContextModifyTask.Enabled = true;
				menuItemContextDeleteTask.Enabled = true;
			}
			else
			{
				menuItemContextModifyTask.Enabled = false;
				menuItemContextDeleteTask.Enabled = false;
			}
		}

		public void AddTask()
		{
			FormManager.ShowDialogForm(formTasks, new TaskForm(formTasks));
		}

		public void ModifyTask()
		{
			if (listViewTasks.SelectedIndices.Count == 1)
			{
				FormManager.ShowDialogForm(formTasks, new TaskForm(formTasks, (int)taskIds[listViewTasks.SelectedIndices[0]]));
			}
		}

		public void DeleteTask()
		{
			// The confirmation box is shown only when exactly one row is selected, because &&
			// stops at the first false test.
			if (listViewTasks.SelectedIndices.Count == 1 && DeleteTaskMessageBox.Show() == System.Windows.Forms.DialogResult.Yes)
			{
				int taskId = (int)taskIds[listViewTasks.SelectedIndices[0]];

				// The row is removed from storage first, and then every observer, including this
				// list, reloads.
				TaskMapper.Delete(taskId);
				TaskNotifier.Delete(taskId);
			}
		}

		public void Activate()
		{
			Screen currentScreen = Screen.Current;

			if (this.currentScreen == null || !this.currentScreen.Equals(currentScreen))
			{
				Rectangle visibleDesktop = inputPanel.VisibleDesktop;

				// Example: a visible desktop 240 wide gives a Name column of 170 and a Price
				// column of 70.
				columnHeaderName.Width = visibleDesktop.Width - 70;
				columnHeaderPrice.Width = 70;

				this.currentScreen = Screen.Current;
			}
		}

		public void GotFocus()
		{
			Screen currentScreen = Screen.Current;

			Rectangle visibleDesktop = currentScreen.GetVisibleDesktop(inputPanel);
			int offset = currentScreen.Offset;

			// ListViewTasks
			listViewTasks.Bounds = new Rectangle(-1, 0, visibleDesktop.Width + 2, visibleDesktop.Height + 1 + offset);
				
			panelTasks.Bounds = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 1);
		}

		public void NotifyInsertTask(Task task)
		{
			LoadTasks(task.Id);
		}

		public void NotifyUpdateTask(Task task)
		{
			LoadTasks(task.Id);
		}

		public void NotifyDeleteTask(int taskId)
		{
			// -1 is passed here where no particular row is to be reselected.
			LoadTasks(-1);
		}

		public void Close()
		{
			taskNotifier.Unregister((TaskObserver)formTasks);

			parentForm.BringToFront();
		}

		#region Register
		public void RegisterFormTasks(Form formTasks)
		{
			this.formTasks = formTasks;
		}

		public void RegisterListViewTasks(ListView listViewTasks)
		{
			this.listViewTasks = listViewTasks;
		}

		public void RegisterMenuItemContextModifyTask(MenuItem menuItemContextModifyTask)
		{
			this.menuItemContextModifyTask = menuItemContextModifyTask;
		}

		public void RegisterMenuItemContextDeleteTask(MenuItem menuItemContextDeleteTask)
		{
			this.menuItemContextDeleteTask = menuItemContextDeleteTask;
		}

		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		public void RegisterPanelTasks(Panel panelTasks)
		{
			this.panelTasks = panelTasks;
		}

		public void RegisterColumnHeaderName(ColumnHeader columnHeaderName)
		{
			this.columnHeaderName = columnHeaderName;
		}

		public void RegisterColumnHeaderPrice(ColumnHeader columnHeaderPrice)
		{
			this.columnHeaderPrice = columnHeaderPrice;
		}
		#endregion

		private void LoadTasks(int id)
		{
			listViewTasks.Items.Clear();
			this.taskIds.Clear();

			// A DBNull in Name, Price or Id makes the casts below throw InvalidCastException.
			DataTable table = TaskMapper.LoadViewList().Tables[0];

			for (int index = 0; index < table.Rows.Count; ++index)
			{
				ListViewItem listViewItem = new ListViewItem((string)table.Rows[index]["Name"]);
				listViewItem.SubItems.Add(Formator.Format((double)table.Rows[index]["Price"]));
				listViewTasks.Items.Add(listViewItem);

				int taskId = (int)table.Rows[index]["Id"];
				taskIds.Add(taskId);

				// Example: rows with Ids 3, 7 and 9, loaded with id 7, give taskIds 3, 7, 9 and
				// select row 1.
				if (taskId == id)
				{
					listViewTasks.Items[index].Selected = true;
				}
			}
		}
	}
}
