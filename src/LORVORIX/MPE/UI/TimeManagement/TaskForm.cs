/*
 * Builds the task dialog used both to create a task and to edit an existing one, and hands its
 * controls to a TaskMediator that holds the behaviour. The form creates and parents the controls
 * and wires their events. Each handler forwards to the mediator and shows any exception in an
 * error box. Closing the form saves through the mediator, while the cancel button tells the
 * mediator to quit, so the close that follows skips saving.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class TaskForm : Form
	{
		private TextBox textBoxName;
		private InputPanel inputPanel;
		private MainMenu mainMenu;
		private Label labelName;
		private TextBox textBoxDescription;
		private Label labelDescription;
		private NumericTextBox numericTextBoxPrice;
		private Label labelPrice;
		private Label labelCurrency;
		private CancelButton cancelButton;
		private Panel panelTask;

		private TaskMediator mediator;

		/// <summary>
		/// Creates the dialog for a new task, which the mediator marks with id -1.
		/// </summary>
		public TaskForm(Form parentForm) : base()
		{
			/* Required for Windows Form Designer support */
			InitializeComponents();

			// The controls must exist before InitMediator passes them over, so
			// InitializeComponents has to run first. Init then lays out the fields and focuses
			// them.
			InitMediator(parentForm);
			mediator.Init();
		}

		/// <summary>
		/// Creates the dialog for an existing task, and the mediator loads that task into the
		/// fields.
		/// </summary>
		public TaskForm(Form parentForm, int taskId) : base()
		{
			/* Required for Windows Form Designer support */
			InitializeComponents();

			InitMediator(parentForm);
			mediator.Init(taskId);
		}

		private void InitMediator(Form parentForm)
		{
			mediator = new TaskMediator();
			mediator.RegisterFormTask(this);
			mediator.RegisterTextBoxName(textBoxName);
			mediator.RegisterTextBoxDescription(textBoxDescription);
			mediator.RegisterInputPanel(inputPanel);
			mediator.RegisterParentForm(parentForm);
			mediator.RegisterNumericTextBoxPrice(numericTextBoxPrice);
			mediator.RegisterLabelCurrency(labelCurrency);
			mediator.RegisterLabelName(labelName);
			mediator.RegisterLabelPrice(labelPrice);
			mediator.RegisterLabelDescription(labelDescription);
			mediator.RegisterCancelButton(cancelButton);
			mediator.RegisterPanelTask(panelTask);
		}

		protected override void Dispose(bool disposing)
		{
			this.textBoxName.Dispose();
			this.labelName.Dispose();
			this.textBoxDescription.Dispose();
			this.labelDescription.Dispose();
			this.numericTextBoxPrice.Dispose();
			this.labelPrice.Dispose();
			this.labelCurrency.Dispose();
			this.cancelButton.Dispose();
			this.panelTask.Dispose();

			this.inputPanel.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// InitializeComponents
		/// </summary>
		private void InitializeComponents()
		{
			this.textBoxName = new TextBox();
			this.labelName = new Label();
			this.inputPanel = new InputPanel();
			this.mainMenu = new MainMenu();
			this.textBoxDescription = new TextBox();
			this.labelDescription = new Label();
			this.numericTextBoxPrice = new NumericTextBox();
			this.labelPrice = new Label();
			this.labelCurrency = new Label();
			this.cancelButton = new CancelButton();
			this.panelTask = new Panel();

			this.textBoxName.MaxLength = 50;
			this.textBoxName.Text = "";

			this.labelName.Text = "Name:";

			// The cancel button only sets up a quit. Whether the dialog saves or skips saving is
			// decided when Closing fires.
			this.cancelButton.Click += new EventHandler(buttonCancel_Click);
			// Showing or hiding the input panel changes the free screen area, so it triggers the
			// same relayout as gaining focus.
			this.inputPanel.EnabledChanged += new EventHandler(inputPanel_EnabledChanged);

			this.textBoxDescription.Multiline = true;
			this.textBoxDescription.Text = "";

			this.labelDescription.Text = "Description:";

			this.numericTextBoxPrice.Format = new AmountFormat();
			this.numericTextBoxPrice.MaxLength = 8;

			this.labelPrice.Text = "Price:";

			/*
			 * Add items
			 */
			this.labelName.Parent = panelTask;
			this.textBoxName.Parent = panelTask;
			this.labelPrice.Parent = panelTask;
			this.numericTextBoxPrice.Parent = panelTask;
			this.labelCurrency.Parent = panelTask;
			this.labelDescription.Parent = panelTask;
			this.textBoxDescription.Parent = panelTask;
			this.cancelButton.Parent = panelTask;
			// All controls sit on panelTask, which is the form's only direct child control and is
			// sized by the mediator.
			this.panelTask.Parent = this;

			// 
			// TaskForm
			// 
			this.Menu = this.mainMenu;
			this.Text = "";
			this.GotFocus += new EventHandler(TaskForm_GotFocus);
			this.Closed += new EventHandler(TaskForm_Closed);
			this.Closing += new CancelEventHandler(TaskForm_Closing);
			this.Activated += new EventHandler(TaskForm_Activated);
		}

		#region Events
		private void TaskForm_Activated(object sender, EventArgs e)
		{
			try
			{
				mediator.Activate();
			}
			catch (Exception ex)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(ex);
				cancelButton.Visible = true;
			}
		}

		/// <summary>
		/// If saving fails, for example because the name is empty, the close is cancelled so the
		/// user can correct the fields.
		/// </summary>
		private void TaskForm_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				mediator.SaveAndQuit();
			}
			catch (Exception ex)
			{
				e.Cancel = true;
				cancelButton.Visible = false;
				ErrorMessageBox.Show(ex);
				cancelButton.Visible = true;
			}
		}

		/// <summary>
		/// Any exception from Quit is dropped without a message.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			try
			{
				mediator.Quit();
			}
			catch(Exception)
			{}
		}

		private void inputPanel_EnabledChanged(object sender, EventArgs e)
		{
			try
			{
				mediator.GotFocus();
			}
			catch (Exception ex)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(ex);
				cancelButton.Visible = true;
			}
		}

		private void TaskForm_GotFocus(object sender, EventArgs e)
		{
			try
			{
				mediator.GotFocus();
			}
			catch (Exception ex)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(ex);
				cancelButton.Visible = true;
			}
		}

		/// <summary>
		/// Once the dialog is gone, the form that opened it is raised again.
		/// </summary>
		private void TaskForm_Closed(object sender, System.EventArgs e)
		{
			try
			{
				mediator.BringParentFormToFront();
			}
			catch (Exception ex)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(ex);
				cancelButton.Visible = true;
			}
		}
		#endregion
	}
}
