/*
 * Holds the behaviour of the task dialog. It fills the fields for a new or existing task and lays
 * the controls out for the current screen. On close it validates the name, writes the task through
 * TaskMapper and tells every TaskNotifier observer. Init or Init(taskId) must come after all
 * Register calls. dontUpdateInputPanel is set around each change of inputPanel.Enabled so that the
 * relayout in GotFocus is skipped, and dontSave and saving decide whether a close saves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class TaskMediator 
	{
		private Form formTask;
		private TextBox textBoxName;
		private TextBox textBoxDescription;
		private InputPanel inputPanel;
		private Form parentForm;
		private NumericTextBox numericTextBoxPrice;
		private Label labelCurrency;
		private Label labelName;
		private Label labelPrice;
		private Label labelDescription;
		private CancelButton cancelButton;
		private Panel panelTask;

		/// <summary>
		/// -1 means the dialog creates a new task, and any other value is the id of the task being
		/// edited.
		/// </summary>
		private int taskId;
		private bool dontUpdateInputPanel = false;
		private bool dontSave = false;
		private bool saving = false;
		private Screen currentScreen;

		public TaskMediator()
		{
		}

		public void Init()
		{
			Activate();

			labelCurrency.Text = CultureInfoSingleton.Current.NumberFormat.CurrencySymbol;
			this.taskId = -1;

			// The panel is opened unless the screen is small and either landscape or square. For
			// example, a small portrait screen that is not square gets the panel, and a small
			// landscape screen does not.
			if (!inputPanel.Enabled)
			{
				if (currentScreen.Size != ScreenSize.Small || (currentScreen.Orientation != ScreenOrientation.Landscape && !currentScreen.IsSquare))
				{
					dontUpdateInputPanel = true;
					inputPanel.Enabled = true;
					dontUpdateInputPanel = false;
				}
			}
			
			textBoxName.Focus();
		}

		public void Init(int taskId)
		{
			Activate();

			labelCurrency.Text = CultureInfoSingleton.Current.NumberFormat.CurrencySymbol;

			Task task = TaskMapper.Load(taskId);

			this.taskId = taskId;
			textBoxName.Text = task.Name;
			textBoxDescription.Text = task.Description;
			numericTextBoxPrice.DoubleValue = task.Price;

			if (!inputPanel.Enabled)
			{
				if (currentScreen.Size != ScreenSize.Small || (currentScreen.Orientation != ScreenOrientation.Landscape && !currentScreen.IsSquare))
				{
					dontUpdateInputPanel = true;
					inputPanel.Enabled = true;
					dontUpdateInputPanel = false;
				}
			}
			
			textBoxName.Focus();
		}

		public void SaveAndQuit()
		{
			// Quit sets dontSave to skip saving. saving blocks a second save while a save runs or
			// after one succeeds, and it is cleared only when a save fails, so a later close can
			// retry.
			if (!dontSave && !saving)
			{
				saving = true;

				try
				{
					// A name of only spaces, such as "   ", trims to length 0 and is rejected.
					if (textBoxName.Text.Trim().Length == 0)
					{
						throw new InvalidNameException();
					}

					Task task = new Task();

					task.Id = this.taskId;
					task.Name = textBoxName.Text;
					task.Description = textBoxDescription.Text;
					task.Price = numericTextBoxPrice.DoubleValue;

					// New tasks are inserted and existing ones are updated. Observers are told
					// only after the mapper call returns.
					if (this.taskId == -1)
					{
						TaskMapper.Insert(task);
						TaskNotifier.Insert(task);
					}
					else
					{
						TaskMapper.Update(task);
						TaskNotifier.Update(task);
					}

					if (inputPanel.Enabled)
					{
						dontUpdateInputPanel = true;
						inputPanel.Enabled = false;
						dontUpdateInputPanel = false;
					}
				}
				catch (Exception ex)
				{
					saving = false;
					throw ex;
				}
			}
		}

		public void Quit()
		{
			// This is set before Close, so the call to SaveAndQuit from the Closing handler
			// returns without saving.
			dontSave = true;

			if (inputPanel.Enabled)
			{
				dontUpdateInputPanel = true;
				inputPanel.Enabled = false;
				dontUpdateInputPanel = false;
			}

			formTask.Close();
		}

		public void BringParentFormToFront()
		{
			parentForm.BringToFront();
		}

		public void Activate()
		{
			Screen currentScreen = Screen.Current;

			// The layout is recomputed only on the first call or when Screen.Current no longer
			// equals the screen seen last time.
			if (this.currentScreen == null || !this.currentScreen.Equals(currentScreen))
			{
				Rectangle visibleDesktop = inputPanel.VisibleDesktop;

				// Example: a visible desktop 240 wide puts the 21 x 21 cancel button at x 216, and
				// textBoxName at x 74 with width 138, so the text box ends at 212.
				cancelButton.Bounds = new Rectangle(visibleDesktop.Width - 24, 0, 21, 21);

				// LabelName
				labelName.Bounds = new Rectangle(4, 4, 70, 16);

				// TextBoxName
				textBoxName.Bounds = new Rectangle(74, 2, visibleDesktop.Width - 102, 20);

				// LabelPrice
				labelPrice.Bounds = new Rectangle(4, 26, 70, 16);

				// TextBoxPrice
				numericTextBoxPrice.Bounds = new Rectangle(74, 24, 80, 20);

				// LabelCurrency
				labelCurrency.Bounds = new Rectangle(156, 26, 40, 16);

				// LabelDescription
				labelDescription.Bounds = new Rectangle(4, 48, 70, 16);

				this.currentScreen = currentScreen;
			}
		}

		public void GotFocus()
		{
			if (!dontUpdateInputPanel)
			{
				Screen currentScreen = Screen.Current;

				Rectangle visibleDesktop = currentScreen.GetVisibleDesktop(inputPanel);
				int offset = currentScreen.Offset;

				// TextBoxDescription
				textBoxDescription.Bounds = new Rectangle(74, 46, visibleDesktop.Width - 78, visibleDesktop.Height - 50 + offset);

				panelTask.Bounds = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 1);
			}
		}

		public void RegisterFormTask(Form formTask)
		{
			this.formTask = formTask;
		}

		public void RegisterTextBoxName(TextBox textBoxName)
		{
			this.textBoxName = textBoxName;
		}

		public void RegisterTextBoxDescription(TextBox textBoxDescription)
		{
			this.textBoxDescription = textBoxDescription;
		}

		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		public void RegisterNumericTextBoxPrice(NumericTextBox numericTextBoxPrice)
		{
			this.numericTextBoxPrice = numericTextBoxPrice;
		}

		public void RegisterLabelCurrency(Label labelCurrency)
		{
			this.labelCurrency = labelCurrency;
		}

		public void RegisterLabelName(Label labelName)
		{
			this.labelName = labelName;
		}

		public void RegisterLabelPrice(Label labelPrice)
		{
			this.labelPrice = labelPrice;
		}

		public void RegisterLabelDescription(Label labelDescription)
		{
			this.labelDescription = labelDescription;
		}

		public void RegisterCancelButton(CancelButton cancelButton)
		{
			this.cancelButton = cancelButton;
		}

		public void RegisterPanelTask(Panel panelTask)
		{
			this.panelTask = panelTask;
		}
	}
}
