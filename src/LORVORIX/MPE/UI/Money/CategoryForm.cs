/*
 * A dialog for adding or changing one category. The constructor chosen picks the mode, builds the
 * controls, hands them to a new CategoryMediator and then initialises it, so the controls exist
 * before they are registered. Each form event is forwarded to the mediator. Closing the form saves
 * through the mediator, while the cancel button quits without saving. Errors are shown in a
 * message box while the cancel button is hidden.
 */
namespace LORVORIX.MPE.UI.Money
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Microsoft.WindowsCE.Forms;
	using LORVORIX.MPE.Domain;

	public class CategoryForm : Form
	{
		MainMenu mainMenu;
		InputPanel inputPanel;

		private CancelButton cancelButton;
		private ComboBox comboBoxType;
		private Label labelType;
		private TextBox textBoxName;
		private Label labelName;
		private Panel panelCategory;

		CategoryMediator mediator;

		/// <summary>
		/// Add a category
		/// </summary> 
		public CategoryForm(Form parentForm, int categoryId, string path, CategoryType type)
		{
			InitializeComponents();		
			InitMediator(parentForm);
			// The mediator stores the id passed here as the parent's id, and path is the parent
			// node's full tree path.
			mediator.Init(categoryId, path, type);
		}

		/// <summary>
		/// Modify a category
		/// </summary>
		public CategoryForm(Form parentForm, int categoryId)
		{
			InitializeComponents();
			InitMediator(parentForm);
			// The mediator loads this category from storage and fills the name and type from it.
			mediator.Init(categoryId);
		}

		public void InitMediator(Form parentForm)
		{
			mediator = new CategoryMediator();
			mediator.RegisterFormCategory(this);
			mediator.RegisterParentForm(parentForm);
			mediator.RegisterTextBoxName(textBoxName);
			mediator.RegisterInputPanel(inputPanel);
			mediator.RegisterComboBoxType(comboBoxType);
			mediator.RegisterLabelType(labelType);
			mediator.RegisterLabelName(labelName);
			mediator.RegisterCancelButton(cancelButton);
			mediator.RegisterPanelCategory(panelCategory);
		}

		/// <summary>
		/// Initializes the components
		/// </summary>
		private void InitializeComponents()
		{
			this.mainMenu = new MainMenu();
			this.inputPanel = new InputPanel();
			this.comboBoxType = new ComboBox();
			this.labelType = new Label();
			this.textBoxName = new TextBox();
			this.labelName = new Label();
			this.cancelButton = new CancelButton();
			this.panelCategory = new Panel();

			// 
			// labelType
			// 
			this.labelType.Text = "Type:";

			// textBoxName
			//
			this.textBoxName.MaxLength = 50;
			// Category names are limited to fifty characters.
			this.textBoxName.Text = "";
			
			// 
			// labelName
			// 
			this.labelName.Text = "Name:";

			// buttonCancel
			//
			this.cancelButton.Click += new EventHandler(buttonCancel_Click);

			// inputPanel
			//
			inputPanel.EnabledChanged += new EventHandler(inputPanel_EnabledChanged);			

			// panelCategory
			//
			this.cancelButton.Parent = this.panelCategory;
			this.labelName.Parent = this.panelCategory;
			this.textBoxName.Parent = this.panelCategory;
			this.labelType.Parent = this.panelCategory;
			this.comboBoxType.Parent = this.panelCategory;
			// Every input control sits on this panel, so resizing the panel in GotFocus fits them
			// all to the visible desktop.
			this.panelCategory.Parent = this;

			// CategoryForm
			// 
			this.Menu = this.mainMenu;
			// Saving happens in Closing, so every way of closing the dialog passes through it;
			// after Quit the mediator skips the save.
			this.Closing += new System.ComponentModel.CancelEventHandler(CategoryForm_Closing);
            this.Closed += new EventHandler(CategoryForm_Closed);
			this.Activated += new EventHandler(CategoryForm_Activated);
            this.GotFocus += new EventHandler(CategoryForm_GotFocus);
		}

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			this.labelType.Dispose();
			this.labelName.Dispose();
			this.comboBoxType.Dispose();
			this.textBoxName.Dispose();
			this.cancelButton.Dispose();
			this.panelCategory.Dispose();
			inputPanel.Dispose();

			base.Dispose(disposing);
		}
		#endregion

		#region Event handlers
		private void CategoryForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Save the category before the form closes.
			//
			try
			{
				mediator.SaveAndQuit();
			}
			catch (Exception ex)
			{
				// Cancelling the close keeps the dialog open so the name can be corrected and the
				// close tried again.
				e.Cancel = true;

				// The cancel button is hidden only while the error message is on screen.
				cancelButton.Visible = false;
				ErrorMessageBox.Show(ex);
				cancelButton.Visible = true;
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// Close the form without saving.
			//
			try
			{
				// Quit closes the form; any exception it raises is ignored.
				mediator.Quit();
			}
			catch (Exception)
			{
			}
		}

        private void CategoryForm_Closed(object sender, EventArgs e)
        {
			// Bring the other form to the front.
			//
			try
			{
				mediator.BringParentFormToFront();
			}
			catch (Exception)
			{
			}
        }
		/// <summary>
		/// The mediator places the controls again only when the screen has changed since the last
		/// layout.
		/// </summary>
		private void CategoryForm_Activated(object sender, EventArgs e)
		{
			// Lay out the controls for the current screen.
			//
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

		private void CategoryForm_GotFocus(object sender, EventArgs e)
		{
			// Set the position and size of the controls.
			//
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

		private void inputPanel_EnabledChanged(object sender, EventArgs e)
		{
			// Set the size and position of the controls because the input panel
			// have just changed of state.
			//
			try
			{
				// Toggling the input panel changes the visible desktop, so the panel is resized;
				// the mediator skips this while it is toggling the panel itself.
				mediator.GotFocus();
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
