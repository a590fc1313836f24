/*
 * Implements the split form's behaviour: it keeps references to the form's controls, fills the
 * category combo box from CategoryMapper, lays out the controls for the current screen and turns
 * the entered values into a Split. All Register methods must run before Init. Init lays out the
 * controls, loads the categories, optionally loads an existing split and registers the form with a
 * new CategoryNotifier. SaveAndQuit sends the Split to SplitNotifier as an insert or an update
 * and, on success, unregisters the form. Quit unregisters the form, closes it and marks the
 * session so the close does not save.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.Util;
using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class SplitMediator
	{
		private System.Windows.Forms.Form formSplit;
		private System.Windows.Forms.Form parentForm;
		private System.Windows.Forms.ComboBox comboBoxCategory;
		private NumericTextBox numericTextBoxAmount;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private CancelButton cancelButton;
		private System.Windows.Forms.Label labelCategory;
		private System.Windows.Forms.Label labelAmount;
		private System.Windows.Forms.Panel panelSplit;

		/// <summary>
		/// Set by Quit so that the Closing raised by its Close call does not save.
		/// </summary>
		private bool dontSave = false;
		/// <summary>
		/// Set on the first save attempt and left true after success, so a repeated Closing does
		/// not send the split twice. It is reset when the save throws, so the next close can retry.
		/// </summary>
		private bool saving = false;
		private CategoryNotifier categoryNotifier = null;
		/// <summary>
		/// The screen last used for layout, null until the first Activate.
		/// </summary>
		private Screen currentScreen = null;
		/// <summary>
		/// Category ids in the order the rows were loaded. The combo box's SelectedIndex is used as
		/// the position in this list.
		/// </summary>
		private IntList categoryIds;
		/// <summary>
		/// When both this and index are -1 the split is new and SaveAndQuit inserts it; otherwise
		/// it updates.
		/// </summary>
		private int currentCategoryId;
		private int index;

		public SplitMediator()
		{
			categoryIds = new IntList();
		}

		public void Init()
		{
			Activate();
			this.index = -1;
			this.currentCategoryId = -1;
			InitCategories(this.currentCategoryId);
			InitCommon();
		}

		public void Init(Split split)
		{
			Activate();
			this.index = split.Index;
			this.currentCategoryId = split.CategoryId;
			InitCategories(this.currentCategoryId);
			this.numericTextBoxAmount.DoubleValue = split.Amount;
			InitCommon();
		}

		public void SaveAndQuit()
		{
			if (!dontSave && !saving)
			{
				saving = true;

				try
				{
					// An empty combo box has no selection to read an id from, so the save is
					// refused. The form turns the exception into a cancelled close.
					if (this.comboBoxCategory.Items.Count == 0)
					{
						throw new NoCategoryException();
					}

					if (this.inputPanel.Enabled)
					{
						this.inputPanel.Enabled = false;
					}

					Split split = new Split();
					split.Index = this.index;
					split.CategoryId = categoryIds[comboBoxCategory.SelectedIndex];
					split.Amount = this.numericTextBoxAmount.DoubleValue;

					// Example: editing the split at index 3 updates it. If its category was
					// deleted meanwhile, NotifyDeleteCategory has reset both values to -1, so the
					// split is inserted instead.
					if (index == -1 && currentCategoryId == -1)
					{
						SplitNotifier.Insert(split);
					}
					else
					{
						SplitNotifier.Update(split);
					}

					this.categoryNotifier.Unregister(this.formSplit as CategoryObserver);

				}
				catch (Exception exc)
				{
					// Clearing the flag lets a later close attempt save again.
					saving = false;
					throw exc;
				}
			}
		}

		public void Quit()
		{
			this.dontSave = true;

			if (this.inputPanel.Enabled)
			{
				this.inputPanel.Enabled = false;
			}

			this.categoryNotifier.Unregister(this.formSplit as CategoryObserver);
			
			// Close raises the form's Closing event, and SaveAndQuit then returns at once because
			// dontSave is now set.
			this.formSplit.Close();
		}

		public void ShowCategories()
		{
			if (this.inputPanel.Enabled)
			{
				this.inputPanel.Enabled = false;
			}
			
			// The input panel is switched off while the modal dialog is open and switched back on
			// after it returns.
			FormManager.ShowDialogForm(this.formSplit, new CategoriesForm(this.formSplit));

			if (!this.inputPanel.Enabled)
			{
				this.inputPanel.Enabled = true;
			}
		}

		public void NotifyInsertCategory(Category category)
		{
			// An empty list has no selection to keep, so the first category is chosen. Otherwise
			// the selected id is passed so the same category stays selected after the reload.
			if (this.comboBoxCategory.Items.Count == 0)
			{
				this.InitCategories(-1);
			}
			else
			{
				this.InitCategories(this.categoryIds[this.comboBoxCategory.SelectedIndex]);
			}
		}

		public void NotifyUpdateCategory(Category category)
		{
			this.InitCategories(this.categoryIds[this.comboBoxCategory.SelectedIndex]);
		}

		public void NotifyDeleteCategory(int categoryId)
		{
			// Passing -1 selects the first category. If the deleted category was the split's own,
			// the split is then saved as a new one.
			this.InitCategories(-1);

			if (this.currentCategoryId == categoryId)
			{
				this.index = -1;
				this.currentCategoryId = -1;
			}
		}

		public void BringParentFormToFront()
		{
			this.parentForm.BringToFront();
		}

		public void Activate()
		{
			Screen screen = Screen.Current;
			// Layout is recomputed only when the screen differs from the cached one. For a width
			// of 240, the combo box spans x 74 to 212 (width 138) and the cancel button starts at
			// x 216.
			if (this.currentScreen == null || !this.currentScreen.Equals(screen))
			{
				this.labelCategory.Bounds = new Rectangle(4, 4, 70, 16);
				this.comboBoxCategory.Bounds = new Rectangle(74, 2, screen.Bounds.Width - 102, 20);
				this.labelAmount.Bounds = new Rectangle(4, 26, 70, 14);
				this.numericTextBoxAmount.Bounds = new Rectangle(74, 24, 86, 20);
				this.cancelButton.Bounds = new Rectangle(screen.Bounds.Width - 24, 0, 21, 21);

				this.currentScreen = screen;
			}
		}

		public void GotFocus()
		{
			Rectangle rectangle = Screen.Current.GetVisibleDesktop(inputPanel);
			// The panel is sized to the rectangle GetVisibleDesktop returns for the input panel,
			// made one pixel taller.
			this.panelSplit.Bounds = new Rectangle(0, 0, rectangle.Width, rectangle.Height + 1);
		}

		public void RegisterFormSplit(System.Windows.Forms.Form formSplit)
		{
			this.formSplit = formSplit;
		}

		public void RegisterParentForm(System.Windows.Forms.Form parentForm)
		{
			this.parentForm = parentForm;
		}

		public void RegisterComboBoxCategory(System.Windows.Forms.ComboBox comboBoxCategory)
		{
			this.comboBoxCategory = comboBoxCategory;
		}

		public void RegisterNumericTextBoxAmount(NumericTextBox numericTextBoxAmount)
		{
			this.numericTextBoxAmount = numericTextBoxAmount;
		}

		public void RegisterInputPanel(Microsoft.WindowsCE.Forms.InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		public void RegisterCancelButton(CancelButton cancelButton)
		{
			this.cancelButton = cancelButton;
		}

		public void RegisterLabelCategory(System.Windows.Forms.Label labelCategory)
		{
			this.labelCategory = labelCategory;
		}

		public void RegisterLabelAmount(System.Windows.Forms.Label labelAmount)
		{
			this.labelAmount = labelAmount;
		}

		public void RegisterPanelSplit(System.Windows.Forms.Panel panelSplit)
		{
			this.panelSplit = panelSplit;
		}

		private void InitCategories(int categoryId)
		{
			this.comboBoxCategory.Items.Clear();
			this.categoryIds.Clear();

			int pos = 0;
			// pos stays 0 when no row matches categoryId, so passing -1 selects the first entry.
			DataSet categories = CategoryMapper.LoadSelectorList(true);

			for (int i = 0; i < categories.Tables[0].Rows.Count; i++) 
			{
				DataRow row = categories.Tables[0].Rows[i];
				int id = (int) row["Id"];

				if ((CategoryType) row["TypeId"] == CategoryType.Income)
				{
					this.comboBoxCategory.Items.Add("(I) " + row["Path"]);
				}
				else if ((CategoryType) row["TypeId"] == CategoryType.Expense)
				{
					this.comboBoxCategory.Items.Add("(E) " + row["Path"]);
				}

				if (id == categoryId)
				{
					// pos takes what Add returns for the matching id and later becomes the combo
					// box's selection.
					pos = this.categoryIds.Add(id);
				}
				else
				{
					this.categoryIds.Add(id);
				}
			}

			// With no categories the combo box is left without a selection, and SaveAndQuit then
			// refuses to save.
			if (this.comboBoxCategory.Items.Count > 0)
			{
				this.comboBoxCategory.SelectedIndex = pos;
			}
		}

		private void InitCommon()
		{
			if (!this.inputPanel.Enabled)
			{
				this.inputPanel.Enabled = true;
			}

			// A new notifier is created on each Init, and the form is registered only after its
			// categories are loaded.
			this.categoryNotifier = new CategoryNotifier();
			this.categoryNotifier.Register(this.formSplit as CategoryObserver);
		}
	}
}
