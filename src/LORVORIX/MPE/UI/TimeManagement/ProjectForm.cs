/*
 * A Windows CE form for entering or editing one project. It has a "General" tab with the name,
 * planned hours and minutes, the internal and closed flags, the amount and the description, and a
 * "Tasks" tab with a read-only grid of task prices. The constructors build all controls first,
 * then register each one with a ProjectMediator, and only then call the mediator's Init. Every
 * event handler and task notification forwards to a single mediator method. All of them except the
 * Tasks menu handler hide both cancel buttons while an exception is shown and restore them
 * afterwards.
 */
#region

using System;
using System.Windows.Forms;
using LORVORIX.MPE.Domain;

#endregion

namespace LORVORIX.MPE.UI.TimeManagement
{
    /// <summary>
    /// Implementing TaskObserver lets the form receive task insert, update and delete
    /// notifications, which it passes straight to the mediator.
    /// </summary>
    public class ProjectForm : Form, TaskObserver

    {
        /// <summary>
        /// The soft input panel. Its EnabledChanged event calls the same mediator.GotFocus method
        /// as the form's own GotFocus event.
        /// </summary>
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private CheckBox checkBoxClosed;
        private Label labelPHMinutes;
        private Label labelCurrency;
        private CheckBox checkBoxInternal;

        /// <summary>
        /// The minutes, hours and amount boxes each get their own Format in InitializeComponents:
        /// MinuteFormat, IntegerFormat and AmountFormat.
        /// </summary>
        private NumericTextBox numericTextBoxPHMinutes;
        private NumericTextBox numericTextBoxPHHours;
        private NumericTextBox numericTextBoxAmount;
        private Label labelAmount;
        private Label labelPHHours;
        private Label labelPH;

        private TextBox textBoxName;
        private Label labelName;
        private TextBox textBoxDescription;


        private TabControl tabControlProject;
        private TabPage tabPageGeneral;

        private MainMenu mainMenu;

        private TabPage tabPageTasks;
        /// <summary>
        /// This price editor sits on panelProject rather than on a tab page, and it starts hidden.
        /// When it loses focus, the form calls mediator.UpdateRowAndFormatTaskPrice.
        /// </summary>
        private NumericTextBox numericTextBoxTaskPrice;
        private DataGrid dataGridTasks;
        /// <summary>
        /// This table style holds the grid's three columns, which map to the "Name", "DefaultPrice"
        /// and "ProjectPrice" fields of the grid's data.
        /// </summary>
        private DataGridTableStyle dataGridTableStyleTasks;
        private DataGridTextBoxColumn dataGridTextBoxColumnTask;
        private DataGridTextBoxColumn dataGridTextBoxColumnDefaultPrice;
        private DataGridTextBoxColumn dataGridTextBoxColumnProjectPrice;
        /// <summary>
        /// There is one cancel button per tab. Both are wired to buttonCancel_Click, and every
        /// error path hides and restores both of them together.
        /// </summary>
        private CancelButton cancelButtonGeneral;
        private CancelButton cancelButtonTasks;
        private Panel panelProject;
        private Label labelDescription;
        private Label labelTasksPrice;

        private MenuItem menuItemTools;
        private MenuItem menuItemTasks;

        /// <summary>
        /// The mediator holds the form's behaviour. It is created in InitMediator and used by every
        /// handler, so it must exist before any handler runs.
        /// </summary>
        private ProjectMediator mediator;

        /// <summary>
        /// Used for a new project: the mediator is initialised with Init() and no project id.
        /// </summary>
        public ProjectForm(Form parentForm)
        {
            // The controls must be created before InitMediator runs, because InitMediator passes
            // these fields to the mediator. Before this call they are still null.
            InitializeComponents();
            InitMediator(parentForm);
            mediator.Init();
        }


        /// <summary>
        /// Used for an existing project: the same setup as the other constructor, except that Init
        /// receives projectId.
        /// </summary>
        public ProjectForm(Form parentForm, int projectId)
        {
            InitializeComponents();
            InitMediator(parentForm);
            // Init runs only after every control and the parent form are registered, so anything
            // it fills in already has its target.
            mediator.Init(projectId);
        }


        /// <summary>
        /// Creates the mediator and hands it the form, the controls, the tab pages, the panel and
        /// the parent form, one Register call each. The grid's table style and columns and the menu
        /// items are not registered.
        /// </summary>
        private void InitMediator(Form parentForm)
        {
            mediator = new ProjectMediator();

            mediator.RegisterFormProject(this);

            mediator.RegisterTextBoxName(textBoxName);
            mediator.RegisterNumericTextBoxAmount(numericTextBoxAmount);
            mediator.RegisterNumericTextBoxPHHours(numericTextBoxPHHours);
            mediator.RegisterNumericTextBoxPHMinutes(numericTextBoxPHMinutes);
            mediator.RegisterCheckBoxInternal(checkBoxInternal);
            mediator.RegisterCheckBoxClosed(checkBoxClosed);
            mediator.RegisterTextBoxDescription(textBoxDescription);
            mediator.RegisterLabelCurrency(labelCurrency);
            mediator.RegisterInputPanel(inputPanel);
            mediator.RegisterTabControlProject(tabControlProject);
            mediator.RegisterDataGridTasks(dataGridTasks);
            mediator.RegisterNumericTextBoxTaskPrice(numericTextBoxTaskPrice);

            // The parent form registered here is the one that ProjectForm_Closed later asks the
            // mediator to bring to the front.
            mediator.RegisterParentForm(parentForm);
            mediator.RegisterCancelButtonGeneral(cancelButtonGeneral);
            mediator.RegisterCancelButtonTasks(cancelButtonTasks);
            mediator.RegisterTabPageGeneral(tabPageGeneral);

            mediator.RegisterLabelAmount(labelAmount);
            mediator.RegisterLabelPHMinutes(labelPHMinutes);
            mediator.RegisterLabelPHHours(labelPHHours);
            mediator.RegisterLabelPH(labelPH);
            mediator.RegisterLabelName(labelName);
            mediator.RegisterTabPageTasks(tabPageTasks);
            mediator.RegisterPanelProject(panelProject);
            mediator.RegisterLabelDescription(labelDescription);
            mediator.RegisterLabelTasksPrice(labelTasksPrice);
        }


        /// <summary>
        /// Called as a TaskObserver when a task is inserted. The form does nothing itself and
        /// passes the task to mediator.NotifyInsertTask.
        /// </summary>
        public void NotifyInsertTask(Task task)
        {
            try
            {
                mediator.NotifyInsertTask(task);
            }
            catch (Exception exception)
            {
                // Both cancel buttons are hidden only for the duration of the ErrorMessageBox.Show
                // call and made visible again right after it. The same pattern repeats in the
                // other handlers.
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }

        /// <summary>
        /// Called as a TaskObserver when a task changes, and forwarded to mediator.NotifyUpdateTask
        /// with the same error handling.
        /// </summary>
        public void NotifyUpdateTask(Task task)
        {
            try
            {
                mediator.NotifyUpdateTask(task);
            }
            catch (Exception exception)
            {
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }

        /// <summary>
        /// Only the task id is passed on for a deletion, not a Task object.
        /// </summary>
        public void NotifyDeleteTask(int taskId)
        {
            try
            {
                mediator.NotifyDeleteTask(taskId);
            }
            catch (Exception exception)
            {
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }

        #region Windows-Fenster-Designer

        /// <summary>
        /// Disposes the tab pages, the tab control, the input fields, the labels, the grid, the
        /// buttons, the panel and the input panel one by one, and then calls base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            tabPageGeneral.Dispose();
            tabPageTasks.Dispose();

            tabControlProject.Dispose();

            checkBoxClosed.Dispose();
            labelPHMinutes.Dispose();
            labelCurrency.Dispose();
            checkBoxInternal.Dispose();

            numericTextBoxPHMinutes.Dispose();
            numericTextBoxPHHours.Dispose();
            numericTextBoxAmount.Dispose();
            labelAmount.Dispose();
            labelPHHours.Dispose();
            labelPH.Dispose();

            textBoxName.Dispose();
            labelName.Dispose();
            textBoxDescription.Dispose();
            numericTextBoxTaskPrice.Dispose();
            dataGridTasks.Dispose();

            cancelButtonGeneral.Dispose();
            cancelButtonTasks.Dispose();
            panelProject.Dispose();
            labelDescription.Dispose();
            labelTasksPrice.Dispose();
            inputPanel.Dispose();

            base.Dispose(disposing);
        }


        /// <summary>
        /// Creates every control, then sets its properties and event handlers. It also builds the
        /// parent chain: the two tab pages belong to tabControlProject, tabControlProject and
        /// numericTextBoxTaskPrice belong to panelProject, and panelProject belongs to the form.
        /// </summary>
        private void InitializeComponents()
        {
            inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();

            tabControlProject = new TabControl();
            tabPageGeneral = new TabPage();
            checkBoxClosed = new CheckBox();
            labelPHMinutes = new Label();
            labelCurrency = new Label();
            checkBoxInternal = new CheckBox();
            numericTextBoxPHMinutes = new NumericTextBox();
            numericTextBoxPHHours = new NumericTextBox();
            numericTextBoxAmount = new NumericTextBox();
            labelAmount = new Label();
            labelPHHours = new Label();
            labelPH = new Label();
            textBoxName = new TextBox();
            labelName = new Label();
            textBoxDescription = new TextBox();
            tabPageTasks = new TabPage();
            dataGridTasks = new DataGrid();
            dataGridTableStyleTasks = new DataGridTableStyle();
            dataGridTextBoxColumnTask = new DataGridTextBoxColumn();
            dataGridTextBoxColumnDefaultPrice = new DataGridTextBoxColumn();
            dataGridTextBoxColumnProjectPrice = new DataGridTextBoxColumn();
            mainMenu = new MainMenu();
            numericTextBoxTaskPrice = new NumericTextBox();
            cancelButtonGeneral = new CancelButton();
            cancelButtonTasks = new CancelButton();
            panelProject = new Panel();
            labelDescription = new Label();
            labelTasksPrice = new Label();
            menuItemTools = new MenuItem();
            menuItemTasks = new MenuItem();
            //
            // menuItemTasks
            //
            menuItemTasks.Text = "Tasks...";
            // Choosing "Tasks..." under "Tools" calls menuItemTasks_Click, which calls
            // mediator.ShowTasks.
            menuItemTasks.Click += new EventHandler(menuItemTasks_Click);
            //
            // menuItemTools
            //
            menuItemTools.MenuItems.Add(menuItemTasks);
            // menuItemTools is the only top-level entry added to mainMenu, which becomes the
            // form's Menu at the end of this method.
            menuItemTools.Text = "Tools";
            //
            // inputPanel
            //
            inputPanel.EnabledChanged += new EventHandler(inputPanel_EnabledChanged);
            //
            // tabPageGeneral
            //
            tabPageGeneral.Parent = tabControlProject;
            //
            // tabPageTasks
            //
            tabPageTasks.Parent = tabControlProject;
            //
            // tabControlProject
            //
            tabControlProject.SelectedIndex = 0;
            // Any change of tab calls mediator.UnsetCurrentTask through
            // tabControlProject_SelectedIndexChanged.
            tabControlProject.SelectedIndexChanged += new EventHandler(tabControlProject_SelectedIndexChanged);
            //
            // cancelButtonGeneral
            //
            cancelButtonGeneral.Parent = tabPageGeneral;
            //
            // labelName
            //
            labelName.Parent = tabPageGeneral;
            //
            // textBoxName
            //
            textBoxName.Parent = tabPageGeneral;
            //
            // labelPH
            //
            labelPH.Parent = tabPageGeneral;
            //
            // numericTextBoxPHHours
            //
            numericTextBoxPHHours.Parent = tabPageGeneral;
            //
            // labelPHHours
            //
            labelPHHours.Parent = tabPageGeneral;
            //
            // numericTextBoxPHMinutes
            //
            numericTextBoxPHMinutes.Parent = tabPageGeneral;
            //
            // labelPHMinutes
            //
            labelPHMinutes.Parent = tabPageGeneral;
            //
            // checkBoxInternal
            //
            checkBoxInternal.Parent = tabPageGeneral;
            //
            // labelAmount
            //
            labelAmount.Parent = tabPageGeneral;
            //
            // numericTextBoxAmount
            //
            numericTextBoxAmount.Parent = tabPageGeneral;
            //
            // labelCurrency
            //
            labelCurrency.Parent = tabPageGeneral;
            //
            // checkBoxClosed
            //
            checkBoxClosed.Parent = tabPageGeneral;
            //
            // labelDescription
            //
            labelDescription.Parent = tabPageGeneral;
            //
            // textBoxDescription
            //
            textBoxDescription.Parent = tabPageGeneral;
            //
            // tabPageGeneral
            //
            tabPageGeneral.Text = "General";
            //
            // checkBoxClosed
            //
            checkBoxClosed.Text = "Closed";
            //
            // labelPHMinutes
            //
            labelPHMinutes.Text = "min";
            //
            // checkBoxInternal
            //
            checkBoxInternal.Checked = true;
            // Checked and CheckState both start as checked. The CheckedChanged handler is attached
            // only after they are set, so this initial value does not call mediator.SetInternal.
            checkBoxInternal.CheckState = CheckState.Checked;
            checkBoxInternal.Text = "Internal";
            checkBoxInternal.CheckedChanged += new EventHandler(checkBoxInternal_CheckedChanged);
            //
            // numericTextBoxPHMinutes
            //
            numericTextBoxPHMinutes.Format = new MinuteFormat();
            // Minutes are limited to 2 characters and hours to 6 characters.
            numericTextBoxPHMinutes.MaxLength = 2;
            //
            // numericTextBoxPHHours
            //
            numericTextBoxPHHours.Format = new IntegerFormat();
            numericTextBoxPHHours.MaxLength = 6;
            //
            // numericTextBoxAmount
            //
            numericTextBoxAmount.Enabled = false;
            // The amount box starts disabled and formats its value with AmountFormat.
            numericTextBoxAmount.Format = new AmountFormat();
            //
            // labelAmount
            //
            labelAmount.Text = "Amount:";
            //
            // labelPHHours
            //
            labelPHHours.Text = "h";
            //
            // labelPH
            //
            labelPH.Text = "Planned h.:";
            //
            // textBoxName
            //
            textBoxName.MaxLength = 50;
            // Project names are limited to 50 characters.
            textBoxName.Text = "";
            //
            // labelName
            //
            labelName.Text = "Name:";
            //
            // textBoxDescription
            //
            textBoxDescription.Multiline = true;
            // The description box accepts multiple lines and starts empty.
            textBoxDescription.Text = "";
            //
            // cancelButtonTasks
            //
            cancelButtonTasks.Parent = tabPageTasks;
            //
            // labelTasksPrice
            //
            labelTasksPrice.Parent = tabPageTasks;
            //
            // dataGridTasks
            //
            dataGridTasks.Parent = tabPageTasks;
            // The grid is read-only. A click on the grid or on the ProjectPrice column's TextBox
            // goes to dataGridTasks_Click, which calls mediator.SetCurrentTask.
            dataGridTasks.TableStyles.Add(dataGridTableStyleTasks);
            dataGridTasks.ReadOnly = true;
            dataGridTasks.Click += new EventHandler(dataGridTasks_Click);
            dataGridTextBoxColumnProjectPrice.TextBox.Click += new EventHandler(dataGridTasks_Click);
            //
            // tabPageTasks
            //
            tabPageTasks.Text = "Tasks";
            //
            // dataGridTableStyleTasks
            //
            dataGridTableStyleTasks.GridColumnStyles.Add(dataGridTextBoxColumnTask);
            dataGridTableStyleTasks.GridColumnStyles.Add(dataGridTextBoxColumnDefaultPrice);
            dataGridTableStyleTasks.GridColumnStyles.Add(dataGridTextBoxColumnProjectPrice);
            //
            // dataGridTextBoxColumnTask
            //
            dataGridTextBoxColumnTask.HeaderText = "Task";
            // MappingName ties a column to a field of the grid's data source, so these names must
            // match that data. NullText is the text shown for null values.
            dataGridTextBoxColumnTask.MappingName = "Name";
            dataGridTextBoxColumnTask.NullText = "(null)";
            // Only the Task column gets an explicit width, 90. The two price columns keep their
            // default width.
            dataGridTextBoxColumnTask.Width = 90;
            //
            // dataGridTextBoxColumnDefaultPrice
            //
            dataGridTextBoxColumnDefaultPrice.HeaderText = "Default";
            dataGridTextBoxColumnDefaultPrice.MappingName = "DefaultPrice";
            dataGridTextBoxColumnDefaultPrice.NullText = "(null)";
            //
            // dataGridTextBoxColumnProjectPrice
            //
            dataGridTextBoxColumnProjectPrice.HeaderText = "Project";
            dataGridTextBoxColumnProjectPrice.MappingName = "ProjectPrice";
            dataGridTextBoxColumnProjectPrice.NullText = "(null)";
            //
            // numericTextBoxTaskPrice
            //
            numericTextBoxTaskPrice.Format = new AmountFormat();
            // The task price editor accepts up to 8 characters, formats with AmountFormat, and
            // starts hidden.
            numericTextBoxTaskPrice.MaxLength = 8;
            numericTextBoxTaskPrice.Visible = false;
            // Leaving the price editor calls mediator.UpdateRowAndFormatTaskPrice.
            numericTextBoxTaskPrice.LostFocus += new EventHandler(numericTextBoxTaskPrice_LostFocus);
            //
            // cancelButtonGeneral
            //
            cancelButtonGeneral.Click += new EventHandler(buttonCancel_Click);
            //
            // cancelButtonTasks
            //
            cancelButtonTasks.Click += new EventHandler(buttonCancel_Click);
            //
            // labelDescription
            //
            labelDescription.Text = "Description:";
            //
            // labelTasksPrice
            //
            labelTasksPrice.Text = "Price list:";
            //
            // mainMenu
            //
            mainMenu.MenuItems.Add(menuItemTools);
            //
            // numericTextBoxTaskPrice
            //
            numericTextBoxTaskPrice.Parent = panelProject;
            //
            // tabControlProject
            //
            tabControlProject.Parent = panelProject;
            //
            // panelProject
            //
            panelProject.Parent = this;
            //
            // Form
            //
            Menu = mainMenu;
            // The form's GotFocus, Closed, Closing and Activated events go to the mediator through
            // the handlers below.
            GotFocus += new EventHandler(ProjectForm_GotFocus);
            Closed += new EventHandler(ProjectForm_Closed);
            Closing += new System.ComponentModel.CancelEventHandler(ProjectForm_Closing);
            Activated += new EventHandler(ProjectForm_Activated);
        }


        /// <summary>
        /// Each time the form is activated, mediator.Activate runs. An exception is shown and the
        /// form stays open.
        /// </summary>
        private void ProjectForm_Activated(object sender, EventArgs e)
        {
            try
            {
                mediator.Activate();
            }
            catch (Exception exception)
            {
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }


        /// <summary>
        /// Closing the form calls mediator.SaveAndQuit. The cancel buttons call mediator.Quit
        /// instead.
        /// </summary>
        private void ProjectForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                mediator.SaveAndQuit();
            }
            catch (Exception exception)
            {
                // If SaveAndQuit throws, e.Cancel is set to true, so the form stays open with its
                // current input and the error is shown.
                e.Cancel = true;
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }


        /// <summary>
        /// Both cancel buttons call mediator.Quit. An exception is shown and the buttons are
        /// restored afterwards.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                mediator.Quit();
            }
            catch (Exception exception)
            {
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }


        /// <summary>
        /// Toggling the Internal checkbox calls mediator.SetInternal.
        /// </summary>
        private void checkBoxInternal_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                mediator.SetInternal();
            }
            catch (Exception exception)
            {
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }


        /// <summary>
        /// Any change in the input panel's enabled state calls mediator.GotFocus, the same method
        /// used when the form gets focus.
        /// </summary>
        private void inputPanel_EnabledChanged(object sender, EventArgs e)
        {
            try
            {
                mediator.GotFocus();
            }
            catch (Exception exception)
            {
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }


        /// <summary>
        /// Unlike the other handlers, this one only shows the error and leaves the cancel buttons
        /// as they are.
        /// </summary>
        private void menuItemTasks_Click(object sender, EventArgs e)
        {
            try
            {
                mediator.ShowTasks();
            }
            catch (Exception exception)
            {
                ErrorMessageBox.Show(exception);
            }
        }


        /// <summary>
        /// Runs for clicks on the grid and on the ProjectPrice column's TextBox, and calls
        /// mediator.SetCurrentTask.
        /// </summary>
        private void dataGridTasks_Click(object sender, EventArgs e)
        {
            try
            {
                mediator.SetCurrentTask();
            }
            catch (Exception exception)
            {
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }


        /// <summary>
        /// Calls mediator.GotFocus when the form gets focus, the same method the input panel's
        /// EnabledChanged handler uses.
        /// </summary>
        private void ProjectForm_GotFocus(object sender, EventArgs e)
        {
            try
            {
                mediator.GotFocus();
            }
            catch (Exception exception)
            {
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }


        /// <summary>
        /// Switching tabs calls mediator.UnsetCurrentTask.
        /// </summary>
        private void tabControlProject_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                mediator.UnsetCurrentTask();
            }
            catch (Exception exception)
            {
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }


        /// <summary>
        /// Runs when numericTextBoxTaskPrice loses focus, and calls
        /// mediator.UpdateRowAndFormatTaskPrice.
        /// </summary>
        private void numericTextBoxTaskPrice_LostFocus(object sender, EventArgs e)
        {
            try
            {
                mediator.UpdateRowAndFormatTaskPrice();
            }
            catch (Exception exception)
            {
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }


        /// <summary>
        /// After the form has closed, this calls mediator.BringParentFormToFront for the form
        /// passed to RegisterParentForm. Errors here are shown but cannot stop the close, because
        /// Closed has no Cancel.
        /// </summary>
        private void ProjectForm_Closed(object sender, EventArgs e)
        {
            try
            {
                mediator.BringParentFormToFront();
            }
            catch (Exception exception)
            {
                cancelButtonGeneral.Visible = false;
                cancelButtonTasks.Visible = false;
                ErrorMessageBox.Show(exception);
                cancelButtonGeneral.Visible = true;
                cancelButtonTasks.Visible = true;
            }
        }

        #endregion
    }
}
