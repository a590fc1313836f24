using System;
using System.Drawing;
using System.Windows.Forms;

using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;

namespace LORVORIX.MPE.UI.TimeManagement 
{
	/// <summary>
	/// Форма списка проектов
	/// </summary>
	public class ProjectsForm : Form, ProjectObserver
	{	
		// Объекты управления 
		private System.Windows.Forms.ListView listViewProjects;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderCategory;
		private System.Windows.Forms.ColumnHeader columnHeaderState;
		private System.Windows.Forms.ColumnHeader columnHeaderPlannedHours;
		private DropDownMenu dropDownMenuState;
		private DropDownMenu dropDownMenuCategory;
		// Главное экраное меню
		private System.Windows.Forms.MainMenu mainMenu;
		// Контекстное меню списка
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItemContextModifyProject;
		private System.Windows.Forms.MenuItem menuItemContextDeleteProject;
		private System.Windows.Forms.MenuItem menuItemMainAddProject;
		// Ввод с экрана
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		// Панель
		private Panel panelProjects;
		
		// Медиатор опперирует и оякно и меню		
		private ProjectsMediator mediator;
	
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="parentForm">Родительская форма из которой было вызвано данное диалоговое окно</param>
		public ProjectsForm(Form parentForm) 
		{
			// This call must come before the Register calls, because they pass the fields it
			// creates; registered any earlier, the mediator would keep nulls.
			InitializeComponents();
			mediator = new ProjectsMediator();
			mediator.RegisterFormProjects(this);
			mediator.RegisterListViewProjects(listViewProjects);
			mediator.RegisterMenuItemContextModifyProject(menuItemContextModifyProject);
			mediator.RegisterMenuItemContextDeleteProject(menuItemContextDeleteProject);
			mediator.RegisterInputPanel(inputPanel);
			mediator.RegisterParentForm(parentForm);
			mediator.RegisterPanelProjects(panelProjects);
			mediator.RegisterColumnHeaderName(columnHeaderName);
			mediator.RegisterColumnHeaderCategory(columnHeaderCategory);
			mediator.RegisterColumnHeaderState(columnHeaderState);
			mediator.RegisterColumnHeaderPlannedHours(columnHeaderPlannedHours);
			mediator.RegisterDropDownMenuCategory(dropDownMenuCategory);
			mediator.RegisterDropDownMenuState(dropDownMenuState);
			// Init must run last because it uses every registered control and registers this form
			// as a project observer.
			mediator.Init();
		}

		/// <summary>
		/// Освобождаем все занятые ресурсы
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// The controls built in InitializeComponents are released before the form itself.
			dropDownMenuCategory.Dispose();
			dropDownMenuState.Dispose();
			listViewProjects.Dispose();
		    panelProjects.Dispose();
			inputPanel.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Уведомление о вставке проекта
		/// </summary>
		/// <param name="project">Проект</param>
		public void NotifyInsertProject(Project project)
		{
			// Errors are shown here so that they do not propagate back to whoever raised the
			// notification.
			try
			{
				mediator.NotifyInsertProject(project);
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Уведомление о обновлении проекта
		/// </summary>
		/// <param name="project">Проект</param>
		public void NotifyUpdateProject(Project project)
		{
			try
			{
				mediator.NotifyUpdateProject(project);
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Уведомление об удалении проекта
		/// </summary>
		/// <param name="projectId">Идентификатор проекта</param>
		public void NotifyDeleteProject(int projectId)
		{
			try
			{
				mediator.NotifyDeleteProject(projectId);
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Инициализация компонентов формы
		/// </summary>
		private void InitializeComponents()
		{
			listViewProjects = new System.Windows.Forms.ListView();
			columnHeaderName = new System.Windows.Forms.ColumnHeader();
			columnHeaderCategory = new System.Windows.Forms.ColumnHeader();
			columnHeaderState = new System.Windows.Forms.ColumnHeader();
			columnHeaderPlannedHours = new System.Windows.Forms.ColumnHeader();
			mainMenu = new System.Windows.Forms.MainMenu();
			menuItemMainAddProject = new System.Windows.Forms.MenuItem();
			inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			contextMenu = new System.Windows.Forms.ContextMenu();
			menuItemContextModifyProject = new System.Windows.Forms.MenuItem();
			menuItemContextDeleteProject = new System.Windows.Forms.MenuItem();
			dropDownMenuCategory = new DropDownMenu();
			dropDownMenuState = new DropDownMenu();
			panelProjects = new Panel();

			listViewProjects.Columns.Add(columnHeaderName);
			listViewProjects.Columns.Add(columnHeaderCategory);
			listViewProjects.Columns.Add(columnHeaderState);
			listViewProjects.Columns.Add(columnHeaderPlannedHours);
			listViewProjects.ContextMenu = contextMenu;
			listViewProjects.FullRowSelect = true;
			listViewProjects.View = System.Windows.Forms.View.Details;
			// A change of selection decides whether Edit and Delete are available (see SetProject
			// in the mediator).
			listViewProjects.SelectedIndexChanged += new System.EventHandler(this.listViewProjects_SelectedIndexChanged);

			columnHeaderName.Text = "Name";
			columnHeaderCategory.Text = "Category";
			columnHeaderCategory.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			columnHeaderState.Text = "State";
			columnHeaderState.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			columnHeaderPlannedHours.Text = "Planned hours";
			columnHeaderPlannedHours.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;

			contextMenu.MenuItems.Add(menuItemContextModifyProject);
			contextMenu.MenuItems.Add(menuItemContextDeleteProject);

			// This item stays disabled until exactly one row is selected.
			menuItemContextModifyProject.Enabled = false;
			menuItemContextModifyProject.Text = "Edit...";
			menuItemContextModifyProject.Click += new System.EventHandler(this.menuItemContextModifyProject_Click);
			
			// This item stays disabled until exactly one row is selected.
			menuItemContextDeleteProject.Enabled = false;
			menuItemContextDeleteProject.Text = "Delete";
			menuItemContextDeleteProject.Click += new System.EventHandler(this.menuItemContextDeleteProject_Click);


			mainMenu.MenuItems.Add(menuItemMainAddProject);
			menuItemMainAddProject.Text = "New";
			menuItemMainAddProject.Click += new System.EventHandler(this.menuItemMainAddProject_Click);

			// Showing or hiding the on-screen keyboard changes the visible area, so the layout is
			// redone through the same path as a focus change.
			inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);

			dropDownMenuCategory.Align = AlignStyle.Left;
			dropDownMenuCategory.Label = "Category";
			dropDownMenuCategory.MaxLength = 80;
			dropDownMenuCategory.SelectedIndexChanged += new System.EventHandler(this.dropDownMenuCategory_SelectedIndexChanged);

			dropDownMenuState.Align = AlignStyle.Right;
			dropDownMenuState.Label = "State";
			dropDownMenuState.MaxLength = 70;
			dropDownMenuState.SelectedIndexChanged += new System.EventHandler(this.dropDownMenuState_SelectedIndexChanged);

			panelProjects.BackColor = System.Drawing.SystemColors.Control;

			// The drop-downs and the list share one panel; the mediator resizes the panel and the
			// list, and places the drop-downs.
			dropDownMenuCategory.Parent = panelProjects;
			dropDownMenuState.Parent = panelProjects;
		    listViewProjects.Parent = panelProjects;
			panelProjects.Parent = this;

			this.Menu = mainMenu;
			this.Text = "";
			this.GotFocus += new System.EventHandler(this.ProjectsForm_GotFocus);
			this.Closed += new System.EventHandler(this.ProjectsForm_Closed);
			this.Activated += new System.EventHandler(this.ProjectsForm_Activated);
		}

		/// <summary>
		/// Обработка события на выбор области проекта
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void dropDownMenuCategory_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A filter change saves both filter indexes and reloads the list; while Init runs, the
			// mediator makes this call do nothing.
			try
			{
				mediator.LoadProjects();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Обработка события на выбор состояния проекта
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void dropDownMenuState_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				mediator.LoadProjects();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Обработка события на вызов команды добавления
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void menuItemMainAddProject_Click(object sender, EventArgs e)
		{
			try
			{
				mediator.AddProject();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Обработка события на вызов команды изменения
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void menuItemContextModifyProject_Click(object sender, EventArgs e)
		{
			try
			{
				mediator.ModifyProject();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Обработка события на вызов команды удаления
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void menuItemContextDeleteProject_Click(object sender, EventArgs e)
		{
			try
			{
				mediator.DeleteProject();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Обработка события на выбор проекта
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void listViewProjects_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				mediator.SetProject();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		/// Обработка события на вызов экранной клавиатуры
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void inputPanel_EnabledChanged(object sender, EventArgs e)
		{
			try
			{
				mediator.GotFocus();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		
		/// <summary>
		/// Обработка события на получение форма фокуса
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void ProjectsForm_GotFocus(object sender, EventArgs e)
		{
			try
			{
				mediator.GotFocus();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		/// <summary>
		///  Обработка события на закрытие формы
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void ProjectsForm_Closed(object sender, EventArgs e)
		{
			// Any exception from Close is swallowed, so closing the form never shows an error box.
			try
			{
				mediator.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Обработка события на получение формой активности
		/// </summary>
		/// <param name="sender">Объект который инициировал событие</param>
		/// <param name="e">Параметры события</param>
		private void ProjectsForm_Activated(object sender, EventArgs e)
		{
			// Column widths and drop-down positions are recomputed only when the current screen
			// differs from the last one seen.
			try
			{
				mediator.Activate();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

	}

}
