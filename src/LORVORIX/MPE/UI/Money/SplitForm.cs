/*
 * Provides a Windows CE form for entering or editing a split, made of a category chosen from a
 * combo box and an amount, and hands nearly all of its behaviour to a SplitMediator. A constructor
 * builds the controls and registers them and the parent form with a new mediator. It then calls
 * one of the mediator's Init overloads, and every event handler afterwards forwards to that
 * mediator. Closing the form saves through the mediator and cancels the close if saving throws,
 * while the cancel button quits without saving. Category changes reach the form as a
 * CategoryObserver and are passed on so the combo box is rebuilt.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.Util;
using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI.Money
{
	/// <summary>
	/// The mediator registers this form with a CategoryNotifier during Init and unregisters it
	/// after a successful save or on quit.
	/// </summary>
	public class SplitForm : System.Windows.Forms.Form, CategoryObserver
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.Label labelCategory;
		private System.Windows.Forms.ComboBox comboBoxCategory;
		private System.Windows.Forms.Label labelAmount;
		private NumericTextBox numericTextBoxAmount;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private CancelButton cancelButton;
		private System.Windows.Forms.MenuItem menuItemTools;
		private System.Windows.Forms.MenuItem menuItemCategories;
		private System.Windows.Forms.Panel panelSplit;

		/// <summary>
		/// Created in InitMediator and called by every handler below, so it must exist before any
		/// event of the form is raised.
		/// </summary>
		private SplitMediator mediator;

		/// <summary>
		/// Constructor called when a split is created.
		/// </summary>
		public SplitForm(System.Windows.Forms.Form parentForm)
		{
			// Controls must exist before InitMediator, because the mediator keeps the references
			// it is handed at registration. Init must come after registration, since it calls
			// Activate, which sets the bounds of those controls.
			InitializeComponents();
			InitMediator(parentForm);

			// Starts a new split with index and category both -1, so InitCategories leaves the
			// first category selected and a later save inserts.
			mediator.Init();
		}

		/// <summary>
		/// Constructor called when a split is updated.
		/// </summary>
		public SplitForm(System.Windows.Forms.Form parentForm, Split split)
		{
			InitializeComponents();
			InitMediator(parentForm);

			// Loads the split's index, category and amount, so a later save goes through Update
			// unless that category is deleted in the meantime.
			mediator.Init(split);
		}

		public void InitMediator(System.Windows.Forms.Form parentForm)
		{
			this.mediator = new SplitMediator();

			mediator.RegisterFormSplit(this);
			mediator.RegisterParentForm(parentForm);

			mediator.RegisterLabelCategory(this.labelCategory);
			mediator.RegisterComboBoxCategory(this.comboBoxCategory);
			mediator.RegisterLabelAmount(this.labelAmount);
			mediator.RegisterNumericTextBoxAmount(this.numericTextBoxAmount);
			mediator.RegisterInputPanel(this.inputPanel);
			mediator.RegisterCancelButton(this.cancelButton);
			mediator.RegisterPanelSplit(this.panelSplit);
		}

		private void InitializeComponents()
		{
			mainMenu = new System.Windows.Forms.MainMenu();
			inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			comboBoxCategory = new System.Windows.Forms.ComboBox();
			labelCategory = new System.Windows.Forms.Label();
			labelAmount = new System.Windows.Forms.Label();
			numericTextBoxAmount = new NumericTextBox();
			cancelButton = new CancelButton();
			menuItemTools = new System.Windows.Forms.MenuItem();
			menuItemCategories = new System.Windows.Forms.MenuItem();
			panelSplit = new System.Windows.Forms.Panel();

			// 
			// mainMenu
			// 
			mainMenu.MenuItems.Add(menuItemTools);

			// 
			// menuItemTools
			// 
			menuItemTools.MenuItems.Add(menuItemCategories);
			menuItemTools.Text = "Tools";

			// 
			// menuItemCategories
			// 
			menuItemCategories.Text = "Categories...";
			menuItemCategories.Click += new System.EventHandler(this.menuItemCategories_Click);

			// 
			// labelCategory
			// 
			labelCategory.Text = @"Category:";

			// 
			// labelAmount
			// 
			labelAmount.Text = @"Amount:";

			// 
			// numericTextBoxAmount
			// 
			numericTextBoxAmount.Format = new AmountFormat();

			// 
			// cancelButton
			// 
			cancelButton.Click += new System.EventHandler(this.buttonCancel_Click);

			// 
			// labelCategory
			// 
			labelCategory.Parent = panelSplit;

			// 
			// comboBoxCategory
			// 
			comboBoxCategory.Parent = panelSplit;

			// 
			// labelAmount
			// 
			labelAmount.Parent = panelSplit;

			// 
			// numericTextBoxAmount
			// 
			numericTextBoxAmount.Parent = panelSplit;

			// 
			// cancelButton
			// 
			cancelButton.Parent = panelSplit;

			// 
			// panelSplit
			// 
			panelSplit.Parent = this;

			// 
			// SplitForm
			// 
			this.Menu = mainMenu;
			// Closing is where the split gets saved, and Closed runs only if that close was not
			// cancelled. Activated re-lays out the controls for the current screen, and GotFocus
			// resizes the panel around the input panel.
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SplitForm_Closing);
			this.Closed += new System.EventHandler(this.SplitForm_Closed);
			this.Activated += new EventHandler(this.SplitForm_Activated);
			this.GotFocus += new System.EventHandler(this.SplitForm_GotFocus);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child controls and the input panel are disposed before the base form.
			labelCategory.Dispose();
			comboBoxCategory.Dispose();
			labelAmount.Dispose();
			numericTextBoxAmount.Dispose();
			cancelButton.Dispose();
			panelSplit.Dispose();
			inputPanel.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// A new Category object is inserted.
		/// </summary>
		public void NotifyInsertCategory(Category category)
		{
			try 
			{
				mediator.NotifyInsertCategory(category);
			}
			catch (Exception exc) 
			{
				// The cancel button is hidden while the error box is open and shown again
				// afterwards. Most handlers below repeat this pattern.
				this.cancelButton.Visible = false;
				ErrorMessageBox.Show(exc);
				this.cancelButton.Visible = true;
			}
		}

		/// <summary>
		/// An already existing Category object has been updated.
		/// </summary>
		public void NotifyUpdateCategory(Category category)
		{
			try 
			{
				mediator.NotifyUpdateCategory(category);
			}
			catch (Exception exc) 
			{
				this.cancelButton.Visible = false;
				ErrorMessageBox.Show(exc);
				this.cancelButton.Visible = true;
			}
		}

		/// <summary>
		/// A Category object has been deleted.
		/// </summary>
		public void NotifyDeleteCategory(int categoryId)
		{
			try 
			{
				mediator.NotifyDeleteCategory(categoryId);
			}
			catch (Exception exc) 
			{
				this.cancelButton.Visible = false;
				ErrorMessageBox.Show(exc);
				this.cancelButton.Visible = true;
			}
		}

		private void SplitForm_Activated(object sender, EventArgs e)
		{
			try 
			{
				mediator.Activate();
			}
			catch (Exception exc) 
			{
				this.cancelButton.Visible = false;
				ErrorMessageBox.Show(exc);
				this.cancelButton.Visible = true;
			}
		}

		private void SplitForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try 
			{
				// Called for both the close that follows a cancel and a normal close. After a
				// cancel, the mediator's flag makes this return without saving.
				mediator.SaveAndQuit();
			}
			catch (Exception exc) 
			{
				// Cancelling the close keeps the entered values on screen so the user can correct
				// them. For example, with no categories the mediator throws NoCategoryException
				// and the form stays open.
				e.Cancel = true;
				this.cancelButton.Visible = false;
				ErrorMessageBox.Show(exc);
				this.cancelButton.Visible = true;
			}
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// Quit calls Close, which raises Closing again, and any exception here is ignored.
				mediator.Quit();
			}
			catch (Exception) {}
		}

		private void SplitForm_Closed(object sender, System.EventArgs e)
		{
			try 
			{
				// Errors while raising the parent form are ignored, because the form is already
				// closed.
				mediator.BringParentFormToFront();
			}
			catch (Exception) {}
		}

		private void menuItemCategories_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opens the categories dialog modally. Changes made there return through the
				// Notify methods above.
				mediator.ShowCategories();
			}
			catch (Exception exc)
			{
				this.cancelButton.Visible = false;
				ErrorMessageBox.Show(exc);
				this.cancelButton.Visible = true;
			}
		}

		private void SplitForm_GotFocus(object sender, System.EventArgs e)
		{
			try
			{
				// Keeps the panel fitted to the area left visible by the input panel.
				mediator.GotFocus();
			}
			catch (Exception exc)
			{
				this.cancelButton.Visible = false;
				ErrorMessageBox.Show(exc);
				this.cancelButton.Visible = true;
			}
		}
	}
}
