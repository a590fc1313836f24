using System;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;

namespace LORVORIX.MPE.UI.TimeManagement
{

	/// <summary>
	/// Медиатор для списка проектов
	/// </summary>
	public class ProjectsMediator
	{
		// Объекты управления
		private Form formProjects;
		/// <summary>
		/// Every control is supplied through the Register methods before Init; the mediator creates
		/// none of them.
		/// </summary>
		private ListView listViewProjects;
		private MenuItem menuItemContextModifyProject;
		private MenuItem menuItemContextDeleteProject;
		private ColumnHeader columnHeaderName;
		private ColumnHeader columnHeaderCategory;
		private ColumnHeader columnHeaderState;
		private ColumnHeader columnHeaderPlannedHours;
		private DropDownMenu dropDownMenuCategory;
		private DropDownMenu dropDownMenuState;
		// Родительская форма
		private Form parentForm;
		// Ввод с экрана
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		// Панель
		private Panel panelProjects;
		// Идентификаторы проетов, по порядку отображения проектов
		private ArrayList projectIds;

		// Текущий экран
		private Screen currentScreen;
		// Признак загрузки проетов
		private bool dontLoadProjects;
		// Оповещатель
		private ProjectNotifier projectNotifier;

		/// <summary>
		/// Конструктор по умолчанию
		/// </summary>
		public ProjectsMediator()
		{
		}

		/// <summary>
		/// Инициализация
		/// </summary>
		public void Init()
		{
			// Activate runs first so the column widths and drop-down positions are set before any
			// rows are loaded.
			Activate();

			// While this flag is set, the public LoadProjects does nothing, so setup neither saves
			// the filters nor reloads; the list is loaded once, below.
			dontLoadProjects = true;

			Param param = null;

			// Список категорий
			dropDownMenuCategory.AddItem("All");
			dropDownMenuCategory.AddItem("Internal");
			dropDownMenuCategory.AddItem("External");
			// The stored value is an index into the items just added: 0 All, 1 Internal, 2
			// External. A stored "2" selects External, and a non-numeric value makes int.Parse
			// throw.
			param = ParameterMapper.Load("TM_PROJECTS_CATEGORY_ID");
			if(param == null)
			{
				dropDownMenuCategory.SelectedIndex = 0;
			}
			else
			{
				dropDownMenuCategory.SelectedIndex = int.Parse(param.Value);
			}

			// Список состояний
			dropDownMenuState.AddItem("All");
			dropDownMenuState.AddItem("Opened");
			dropDownMenuState.AddItem("Closed");
			// The index order is the same here: 0 All, 1 Opened, 2 Closed.
			param = ParameterMapper.Load("TM_PROJECTS_STATE_ID");
			if(param == null)
			{
				dropDownMenuState.SelectedIndex = 0;
			}
			else
			{
				dropDownMenuState.SelectedIndex = int.Parse(param.Value);
			}

			// The argument -1 loads the list with no row preselected.
			LoadProjects(-1);

			dontLoadProjects = false;

			// Оповещатель
			projectNotifier = new ProjectNotifier();
			// Регистрируем форму проектов
		  	projectNotifier.Register((ProjectObserver)formProjects);
		}

		/// <summary>
		/// Установка проекта
		/// </summary>
		public void SetProject()
		{
			// Edit and Delete need exactly one selected row; no selection or several rows disable
			// both.
			if (listViewProjects.SelectedIndices.Count == 1)
			{
				menuItemContextModifyProject.Enabled = true;
				menuItemContextDeleteProject.Enabled = true;
			}
			else
			{
				menuItemContextModifyProject.Enabled = false;
				menuItemContextDeleteProject.Enabled = false;
			}
		}

		/// <summary>
		/// Загрузка проектов
		/// </summary>
		public void LoadProjects()
		{
			if(!dontLoadProjects)
			{
				try
				{
					Cursor.Current = Cursors.WaitCursor;
					// The filter indexes are saved on every change, so the next Init restores
					// them.
					ParameterMapper.Save(new Param("TM_PROJECTS_CATEGORY_ID", dropDownMenuCategory.SelectedIndex.ToString()));
					ParameterMapper.Save(new Param("TM_PROJECTS_STATE_ID", dropDownMenuState.SelectedIndex.ToString()));
					LoadProjects(-1);
					Cursor.Current = Cursors.Default;
				}
				catch(Exception ex)
				{
					// The cursor is reset before the exception is rethrown; the form's handler
					// shows the message.
					Cursor.Current = Cursors.Default;
					throw ex;
				}
			}
		}

		/// <summary>
		/// Добавление проекта
		/// </summary>
		public void AddProject()
		{
			ProjectForm projectForm = new ProjectForm(formProjects);
			FormManager.ShowDialogForm(formProjects, projectForm);
		}

		/// <summary>
		/// Модификация проекта
		/// </summary>
		public void ModifyProject()
		{
			if (listViewProjects.SelectedIndices.Count == 1)
			{
				// projectIds is kept in list order, so the selected row index maps straight to its
				// project id.
				ProjectForm projectForm = new ProjectForm(formProjects, (int)projectIds[listViewProjects.SelectedIndices[0]]);
				FormManager.ShowDialogForm(formProjects, projectForm);
			}
		}

		/// <summary>
		/// Удаление проекта
		/// </summary>
		public void DeleteProject()
		{
			if(listViewProjects.SelectedIndices.Count == 1)
			{
				if(DeleteProjectMessageBox.Show() == DialogResult.Yes)
				{
					int projectId = (int)projectIds[listViewProjects.SelectedIndices[0]];
					ProjectMapper.Delete(projectId);
					ProjectNotifier.Delete(projectId);
				}
			}
		}

		/// <summary>
		/// Обработка уведомления о вставке проекта
		/// </summary>
		/// <param name="project">Проект</param>
		public void NotifyInsertProject(Project project)
		{
			// After the reload, the inserted project is reselected if the current filters still
			// include it.
			LoadProjects(project.Id);
		}

		/// <summary>
		/// Обработка уведомления об обновлении проекта
		/// </summary>
		/// <param name="project">Проект</param>
		public void NotifyUpdateProject(Project project)
		{
			// After the reload, the updated project is reselected if the current filters still
			// include it.
			LoadProjects(project.Id);
		}

		/// <summary>
		/// Обработка уведомления об удалении проекта
		/// </summary>
		/// <param name="projectId">Идентификатор проекта</param>
		public void NotifyDeleteProject(int projectId)
		{
			// The deleted project has no row any more, so nothing is preselected.
			LoadProjects(-1);
		}

		/// <summary>
		/// Активация формы
		/// </summary>
		public void Activate()
		{
			Screen screen = Screen.Current;
			// Layout is recomputed on the first call and whenever Screen.Current is not Equal to
			// the screen seen last.
			if(currentScreen == null || !currentScreen.Equals(screen))
			{				
				Rectangle desktopBounds = inputPanel.VisibleDesktop;
				
				// The Name column gets the width left after the fixed columns, 25 + 25 + 70 = 120;
				// for example, a 240-pixel desktop leaves 120 for Name.
				columnHeaderName.Width = desktopBounds.Width - 120;
				columnHeaderCategory.Width = 25;
				columnHeaderState.Width = 25;
				columnHeaderPlannedHours.Width = 70;

				dropDownMenuCategory.Location = new Point(0, 1);
				// The State menu has right alignment, so its x is taken from the right edge of the
				// desktop.
				dropDownMenuState.Location = new Point(desktopBounds.Width - 1, 1);

				currentScreen = screen;
			}
		}
		
		/// <summary>
		/// Установка клавиатуры
		/// </summary>
		public void GotFocus()
		{
			Screen screen = Screen.Current;
			Rectangle desktopBounds = screen.GetVisibleDesktop(inputPanel);
			int hiddenFormPartHeight = screen.Offset;

			// The list starts at y 23, below the drop-down row, and is stretched by the hidden
			// part of the form. For example, a height of 268 with offset 0 gives 268 + 1 - 23 =
			// 246. An x of -1 and a width of +2 extend the list one pixel past each side.
			listViewProjects.Bounds = new Rectangle(-1, 23, desktopBounds.Width + 2, desktopBounds.Height + 1 + hiddenFormPartHeight - 23);
			panelProjects.Bounds = new Rectangle(0, 0, desktopBounds.Width, desktopBounds.Height + 1);
		}

		/// <summary>
		/// Закрытие формы
		/// </summary>
		public void Close()
		{
			// Unregistering here stops a closed form from receiving notifications from the
			// notifier registered in Init.
			projectNotifier.Unregister((ProjectObserver)formProjects);
			parentForm.BringToFront();
		}

		/// <summary>
		/// Регистрация формы проектов
		/// </summary>
		/// <param name="formProjects">Форма проектов</param>
		public void RegisterFormProjects(Form formProjects)
		{
			this.formProjects = formProjects;
		}

		/// <summary>
		/// Регистрация визуального списка проектов
		/// </summary>
		/// <param name="listViewProjects">Визуальный список проектов</param>
		public void RegisterListViewProjects(ListView listViewProjects)
		{
			this.listViewProjects = listViewProjects;
		}

		/// <summary>
		/// Регистрация меню изменения
		/// </summary>
		/// <param name="menuItemContextModifyProject">Меню контекста</param>
		public void RegisterMenuItemContextModifyProject(MenuItem menuItemContextModifyProject)
		{
			this.menuItemContextModifyProject = menuItemContextModifyProject;
		}

		/// <summary>
		/// Регистрация меню удаления
		/// </summary>
		/// <param name="menuItemContextDeleteProject">Меню контекста</param>
		public void RegisterMenuItemContextDeleteProject(MenuItem menuItemContextDeleteProject)
		{
			this.menuItemContextDeleteProject = menuItemContextDeleteProject;
		}

		/// <summary>
		/// Регистрация панели ввода
		/// </summary>
		/// <param name="inputPanel">Панель ввода</param>
		public void RegisterInputPanel(Microsoft.WindowsCE.Forms.InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		/// <summary>
		/// Регистрация родительской формы
		/// </summary>
		/// <param name="parentForm">Родительская форма</param>
		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		/// <summary>
		/// Регистрация визуальной панели
		/// </summary>
		/// <param name="panelProjects">Панель со списком проектов</param>
		public void RegisterPanelProjects(Panel panelProjects)
		{
			this.panelProjects = panelProjects;
		}

		/// <summary>
		/// Регистрация визуальной колонки наименования проекта
		/// </summary>
		/// <param name="columnHeaderName">Визуальная колонка наименования проекта</param>
		public void RegisterColumnHeaderName(ColumnHeader columnHeaderName)
		{
			this.columnHeaderName = columnHeaderName;
		}

		/// <summary>
		/// Регистрация визуальной колонки категории проекта
		/// </summary>
		/// <param name="columnHeaderCategory">Визуальная колонка категории проекта</param>
		public void RegisterColumnHeaderCategory(ColumnHeader columnHeaderCategory)
		{
			this.columnHeaderCategory = columnHeaderCategory;
		}

		/// <summary>
		/// Регистрация визуальной колонки состояния проекта
		/// </summary>
		/// <param name="columnHeaderState">Визуальная колонка состояния проекта</param>
		public void RegisterColumnHeaderState(ColumnHeader columnHeaderState)
		{
			this.columnHeaderState = columnHeaderState;
		}

		/// <summary>
		/// Регистрация визуальной колонки плановых часов
		/// </summary>
		/// <param name="columnHeaderPlannedHours">Визуальная колонка плановых часов</param>
		public void RegisterColumnHeaderPlannedHours(ColumnHeader columnHeaderPlannedHours)
		{
			this.columnHeaderPlannedHours = columnHeaderPlannedHours;
		}

		/// <summary>
		/// Регистрация визуального меню категории
		/// </summary>
		/// <param name="dropDownMenuCategory">Визуальное меню категории</param>
		public void RegisterDropDownMenuCategory(DropDownMenu dropDownMenuCategory)
		{
			this.dropDownMenuCategory = dropDownMenuCategory;
		}

		/// <summary>
		/// Регистрация визуального меню состояния
		/// </summary>
		/// <param name="dropDownMenuState">Визуальное меню состояния</param>
		public void RegisterDropDownMenuState(DropDownMenu dropDownMenuState)
		{
			this.dropDownMenuState = dropDownMenuState;
		}	
		
		/// <summary>
		/// Загрузка проектов
		/// </summary>
		/// <param name="id">Идентификатор проекта id == -1, то без выделения</param>
		private void LoadProjects(int id)
		{
			// The list and projectIds are rebuilt together so that row i always matches
			// projectIds[i].
			listViewProjects.Items.Clear();
			projectIds = new ArrayList();

			ProjectFilters filters = new ProjectFilters();
			// The drop-down index is cast straight to the filter value, so the item order in Init
			// must match ProjectFiltersCategory and ProjectFiltersState.
			filters.Category = (ProjectFiltersCategory)(dropDownMenuCategory.SelectedIndex);
			filters.State = (ProjectFiltersState)(dropDownMenuState.SelectedIndex);

			DataTable dataTable = ProjectMapper.LoadViewList(filters).Tables[0];

			ListViewItem listViewItem;
	
			int projectId;
			for(int i = 0; i < dataTable.Rows.Count; i++)
			{
				// The direct casts assume that Name, Internal, Closed, PlannedHours and Id are
				// never DBNull; a DBNull value throws InvalidCastException.
				listViewItem = new ListViewItem((string)dataTable.Rows[i]["Name"]);
				if((bool)dataTable.Rows[i]["Internal"] == true)
				{
					listViewItem.SubItems.Add("Internal");
				}
				else
				{
					listViewItem.SubItems.Add("External");
				}
				
				if((bool)dataTable.Rows[i]["Closed"] == true)
				{
					listViewItem.SubItems.Add("Closed");
				}
				else
				{
					listViewItem.SubItems.Add("Opened");
				}

				listViewItem.SubItems.Add(new Hours((double)dataTable.Rows[i]["PlannedHours"]).ToString());

				listViewProjects.Items.Add(listViewItem);

				projectId = (int)dataTable.Rows[i]["Id"];
				projectIds.Add(projectId);

				if(projectId == id)
				{
					// Items[i] is the row just added, because the list was cleared before the
					// loop.
					listViewProjects.Items[i].Selected = true;
				}
			}
		}
	}
}
