/*
 * Runs the add/modify category dialog for CategoryForm. The form registers its controls here, then
 * calls one of the Init overloads: the three-argument one prepares a new child of a given parent,
 * and the one-argument one loads an existing category. SaveAndQuit runs while the form closes; it
 * checks the name, builds the stored path, inserts or updates through CategoryMapper and
 * broadcasts the change via CategoryNotifier. Quit marks the dialog so the close that follows
 * skips saving.
 */
namespace LORVORIX.MPE.UI.Money
{
	using System;
	using System.Windows.Forms;
	using Screen = LORVORIX.MPE.UI.Screen;
	using System.Drawing;
	using Microsoft.WindowsCE.Forms;
	using LORVORIX.MPE.UI.Money;
	using LORVORIX.MPE.Domain;
	using LORVORIX.MPE.DataMapper;

	public class CategoryMediator
	{
		Form formCategory;
		Form parentForm;

		TextBox textBoxName;
		InputPanel inputPanel;
		ComboBox comboBoxType;
		Label labelType;
		Label labelName;
		CancelButton cancelButton;
		Panel panelCategory;

		/// <summary>
		/// Id of the parent, -1 for a top-level category.
		/// </summary>
		int parentCategoryId;
		/// <summary>
		/// When adding, the parent node's full tree path, including the root text. When modifying,
		/// the category's stored path minus its name.
		/// </summary>
		string rootPath;

		/// <summary>
		/// -1 while adding; the edited category's id while modifying.
		/// </summary>
		int categoryId;
		/// <summary>
		/// Set by Quit so that the close it triggers skips SaveAndQuit.
		/// </summary>
		bool dontSave = false;
		/// <summary>
		/// Set when a save starts and cleared only on failure, so a repeated Closing after a
		/// successful save does not save twice.
		/// </summary>
		bool saving = false;
		/// <summary>
		/// Raised around programmatic input panel toggles so that the EnabledChanged handler skips
		/// the layout.
		/// </summary>
		bool dontUpdateInputPanel = false;

		Screen currentScreen;

		public CategoryMediator()
		{
		}

		public void Init(int parentCategoryId, string rootPath, CategoryType type)
		{
			Activate();
			categoryId = -1;
			this.parentCategoryId = parentCategoryId;
			this.rootPath = rootPath;
			// A new top-level category may pick its type, starting at Expense. A child takes the
			// parent's type, with the box disabled.
			if (rootPath.Equals(Category.ALL_CATEGORIES))
			{
				InitTypes(CategoryType.Expense);
				comboBoxType.Enabled = true;
			}
			else
			{
				InitTypes(type);
				comboBoxType.Enabled = false;
			}
			InitCommon();
		}

		public void Init(int categoryId)
		{
			Activate();
			Category category = CategoryMapper.Load(categoryId);
			this.categoryId = categoryId;
			this.parentCategoryId = category.ParentId;
			textBoxName.Text = category.Name;
			InitTypes(category.Type);
			// A path of "Food", separator, "Lunch" with the name "Lunch" leaves "Food" followed by
			// the separator; a top-level category leaves an empty string.
			this.rootPath = category.Path.Remove(category.Path.Length - category.Name.Length, category.Name.Length);
			if (category.ParentId == -1)
			{
				comboBoxType.Enabled = true;
			}
			else
			{
				comboBoxType.Enabled = false;
			}
			InitCommon();
		}

		public void SaveAndQuit()
		{
			if (!dontSave)
			{
				if (!saving)
				{
					saving = true;
					try
					{
						// A blank or whitespace-only name throws, which the form turns into a
						// message and a cancelled close.
						if (textBoxName.Text.Trim().Length == 0)
						{
							throw new InvalidNameException();
						}
						Category category = new Category();
						category.Id = categoryId;
						category.ParentId = parentCategoryId;
						category.Name = textBoxName.Text;
						// Index 0 maps to type 1 and index 1 to type 2, the reverse of InitTypes.
						category.Type = (CategoryType) (comboBoxType.SelectedIndex + 1);
						Cursor.Current = Cursors.WaitCursor;
						try
						{
							if (categoryId == -1)
							{
								if (parentCategoryId == -1)
								{
									category.Path = category.Name;
								}
								else
								{
									// Strips the root text and separator from the parent's tree
									// path, the same way a paste does.
									category.Path = rootPath.Substring(Category.ALL_CATEGORIES.Length + Category.CATEGORY_SEPARATOR.Length) + Category.CATEGORY_SEPARATOR + category.Name;
								}
								CategoryMapper.Insert(category);
								CategoryNotifier.Insert(category);
							}
							else
							{
								// rootPath is empty or already ends with the separator, so only
								// the name is appended; the parent stays unchanged.
								category.Path = rootPath + category.Name;
								CategoryMapper.Update(category, false);
                                CategoryNotifier.Update(category);
							}
						}
						finally
						{
							Cursor.Current = Cursors.Default;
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
						// Clearing the flag first lets the user retry after correcting the error.
						throw ex;
					}
				}
			}
		}

		public void Quit()
		{
			dontSave = true;
			if (inputPanel.Enabled)
			{
				dontUpdateInputPanel = true;
				inputPanel.Enabled = false;
				dontUpdateInputPanel = false;
			}
			formCategory.Close();
		}

		/// <summary>
		/// Places the fixed controls only when the screen differs from the one last laid out. For
		/// example, a visible desktop 240 wide gives the name box a width of 138 and puts the
		/// cancel button at x 216.
		/// </summary>
		public void Activate()
		{
			Screen screen = Screen.Current;

			if (currentScreen == null || !currentScreen.Equals(screen))
			{
				Rectangle desktop = inputPanel.VisibleDesktop;
				comboBoxType.Bounds = new Rectangle(74, 24, 162, 21);
				labelType.Bounds = new Rectangle(4, 26, 70, 16);
				textBoxName.Bounds = new Rectangle(74, 2, desktop.Width - 102, 20); 
				labelName.Bounds = new Rectangle(4, 4, 70, 16); 
				cancelButton.Bounds = new Rectangle(desktop.Width - 24, 0, 21, 21);
				currentScreen = screen;
			}
		}

		public void GotFocus()
		{
			// Skipped while the mediator itself toggles the input panel, since the EnabledChanged
			// handler calls this method.
			if (!dontUpdateInputPanel)
			{
				Rectangle desktop = Screen.Current.GetVisibleDesktop(inputPanel);
				panelCategory.Bounds = new Rectangle(0, 0, desktop.Width, desktop.Height + 1);
			}
		}

		public void BringParentFormToFront()
		{
			parentForm.BringToFront();
		}

		public void RegisterFormCategory(Form formCategory)
		{
			this.formCategory = formCategory;
		}

		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		public void RegisterTextBoxName(TextBox textBoxName)
		{
			this.textBoxName = textBoxName;
		}

		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		public void RegisterComboBoxType(ComboBox comboBoxType)
		{
			this.comboBoxType = comboBoxType;
		}

		public void RegisterLabelType(Label labelType)
		{
			this.labelType = labelType;
		}

		public void RegisterLabelName(Label labelName)
		{
			this.labelName = labelName;
		}

		public void RegisterCancelButton(CancelButton cancelButton)
		{
			this.cancelButton = cancelButton;
		}

		public void RegisterPanelCategory(Panel panelCategory)
		{
			this.panelCategory = panelCategory;
		}

		private void InitCommon()
		{
			// The input panel is shown when the dialog opens, with the flag set so the change
			// triggers no layout.
			textBoxName.Focus();
			if (!inputPanel.Enabled)
			{
				dontUpdateInputPanel = true;
				inputPanel.Enabled = true;
				dontUpdateInputPanel = false;
			}
		}

		/// <summary>
		/// Adds the two choices and selects by type minus one, so type 1 selects "Income" and type
		/// 2 selects "Expense".
		/// </summary>
		private void InitTypes(CategoryType type)
		{
			comboBoxType.Items.Add("Income");
			comboBoxType.Items.Add("Expense");
			comboBoxType.SelectedIndex = (int) type - 1;
		}
	}
}
