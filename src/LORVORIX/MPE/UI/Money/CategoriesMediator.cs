/*
 * Drives the category tree screen. The form hands its tree view, menu items, panel and input panel
 * to the Register methods, then calls Init, which fills the tree from CategoryMapper.LoadViewList
 * and registers the form with CategoryNotifier. Cut or copy records a category id and a mode, and
 * paste moves that category under the selected node before saving it through CategoryMapper. Saves
 * and deletes are broadcast through CategoryNotifier, and the Notify methods answer by rebuilding
 * the whole tree and selecting the affected category. CloseForm takes the form back off the shared
 * observer list.
 */
namespace LORVORIX.MPE.UI.Money
{
	using System;
	using System.Windows.Forms;
	using Screen = LORVORIX.MPE.UI.Screen;
	using System.Data;
	using System.Drawing;
	using Microsoft.WindowsCE.Forms;
	using LORVORIX.MPE;
	using LORVORIX.MPE.Domain;
	using LORVORIX.MPE.DataMapper;

	public class CategoriesMediator
	{
		Form formCategories;
		Form parentForm;
		InputPanel inputPanel;
		TreeView treeViewCategory;
		MenuItem menuItemContextCutCategory;
		MenuItem menuItemContextCopyCategory;
		MenuItem menuItemContextPasteCategory;
		MenuItem menuItemContextModifyCategory;
		MenuItem menuItemContextDeleteCategory;
		Panel panelCategories;

		/// <summary>
		/// Id of the category held by the last cut or copy; it only has meaning while copyType is
		/// not None.
		/// </summary>
		int categoryIdToCopy;
		CopyType copyType;

		CategoryNotifier categoryNotifier;

		Screen currentScreen;

		public CategoriesMediator()
		{
		}

		public void Init()
		{
			Activate();
			// The separator is set before any node's FullPath is read, because paste and add build
			// stored paths from FullPath.
			treeViewCategory.PathSeparator = Category.CATEGORY_SEPARATOR;
			// Passing -1 matches no category row, so the root node ends up selected.
			LoadCategories(-1);
			treeViewCategory.Focus();
			categoryNotifier = new CategoryNotifier();
			// The form itself is cast to CategoryObserver, so the registered form must implement
			// that interface.
			categoryNotifier.Register((CategoryObserver) formCategories);
		}

		/// <summary>
		/// Matches the context menu to the selection. With nothing selected every item is off. The
		/// root, tagged -1, can only receive a paste. Paste is on only while a cut or copy is
		/// pending.
		/// </summary>
		public void SetCategory()
		{
			if (treeViewCategory.SelectedNode == null)
			{
				menuItemContextCutCategory.Enabled = false;
				menuItemContextCopyCategory.Enabled = false;
				menuItemContextPasteCategory.Enabled = false;
				menuItemContextModifyCategory.Enabled = false;
				menuItemContextDeleteCategory.Enabled = false;
			}
			else
			{
				if ((int) treeViewCategory.SelectedNode.Tag == -1)
				{
					menuItemContextCutCategory.Enabled = false;
					menuItemContextCopyCategory.Enabled = false;
					menuItemContextModifyCategory.Enabled = false;
					menuItemContextDeleteCategory.Enabled = false;
				}
				else
				{
					menuItemContextCutCategory.Enabled = true;
					menuItemContextCopyCategory.Enabled = true;
					menuItemContextModifyCategory.Enabled = true;
					menuItemContextDeleteCategory.Enabled = true;
				}
		
				if (copyType == CopyType.None)
				{
					menuItemContextPasteCategory.Enabled = false;
				}
				else
				{
					menuItemContextPasteCategory.Enabled = true;
				}
			}
		}

		public void CutCategory()
		{
			if (treeViewCategory.SelectedNode != null)
			{
				// Only the id and the mode are recorded here; nothing is moved or saved until
				// PasteCategory.
				categoryIdToCopy = (int) treeViewCategory.SelectedNode.Tag;
				copyType = CopyType.Cut;
				menuItemContextPasteCategory.Enabled = true;	
			}	
		}

		public void CopyCategory()
		{
			if (treeViewCategory.SelectedNode != null)
			{
				categoryIdToCopy = (int) treeViewCategory.SelectedNode.Tag;
				copyType = CopyType.Copy;
				menuItemContextPasteCategory.Enabled = true;	
			}	
		}

		public void PasteCategory()
		{
			if (treeViewCategory.SelectedNode != null && copyType != CopyType.None)
			{
				Cursor.Current = Cursors.WaitCursor;

				try
				{
					// The category is reloaded from storage at paste time, so edits made since the
					// cut or copy are carried along.
					Category category = CategoryMapper.Load(categoryIdToCopy);
					category.ParentId = (int) treeViewCategory.SelectedNode.Tag;
		
					// Pasting onto the root makes the category top-level, so its path is just its
					// name.
					if (category.ParentId == -1)
					{ 
						category.Path = category.Name;
					}
					else
					{
						// FullPath starts with the root text and a separator, and both are
						// stripped. A target whose FullPath is ALL_CATEGORIES, separator, "Food"
						// gives "Food", separator, category name.
						category.Path = treeViewCategory.SelectedNode.FullPath.Substring(Category.ALL_CATEGORIES.Length + Category.CATEGORY_SEPARATOR.Length) + Category.CATEGORY_SEPARATOR + category.Name;
					}
		
					// A cut saves the existing record under its new parent, while a copy goes
					// through CategoryMapper.Copy.
					if (copyType == CopyType.Cut)
					{
						CategoryMapper.Update(category, true);
					}
					else if (copyType == CopyType.Copy)
					{
						CategoryMapper.Copy(category);
					}
		
					// The pending operation is cleared after one paste, so another paste needs a
					// new cut or copy.
					copyType = CopyType.None;
					menuItemContextPasteCategory.Enabled = false;

					// Both cut and copy are broadcast as updates, so observers, including this
					// screen, rebuild their trees and select the pasted category's id.
					CategoryNotifier.Update(category);
				}
				catch (Exception e)
				{
					// On failure the pending operation is still cleared before the exception goes
					// back to the caller.
					copyType = CopyType.None;
					menuItemContextPasteCategory.Enabled = false;

					throw e;
				}
				finally
				{
					Cursor.Current = Cursors.Default;
				}
			}
		}

		public void AddCategory()
		{
			if (treeViewCategory.SelectedNode != null)
			{
				// The selected node's id, full path and icon index are passed as the new
				// category's parent id, parent path and type. The icon index holds the type
				// because LoadCategories sets it from TypeId.
				FormManager.ShowDialogForm(formCategories, new CategoryForm(formCategories, (int) treeViewCategory.SelectedNode.Tag, treeViewCategory.SelectedNode.FullPath, (CategoryType) treeViewCategory.SelectedNode.ImageIndex));
				treeViewCategory.Focus();
			}
		}

		public void ModifyCategory()
		{
			if (treeViewCategory.SelectedNode != null)
			{
				FormManager.ShowDialogForm(formCategories, new CategoryForm(formCategories, (int) treeViewCategory.SelectedNode.Tag));
				treeViewCategory.Focus();
			}
		}

		public void DeleteCategory()
		{
			// The root node, tagged -1, cannot be deleted.
			if (treeViewCategory.SelectedNode != null && (int) treeViewCategory.SelectedNode.Tag != -1)
			{
				if (DeleteCategoryMessageBox.Show() == DialogResult.Yes)
				{
					int categoryId = (int) treeViewCategory.SelectedNode.Tag;

					Cursor.Current = Cursors.WaitCursor;

					try
					{
						CategoryMapper.Delete(categoryId);

						// Observers reload with the root selected, because NotifyDeleteCategory
						// passes -1.
						CategoryNotifier.Delete(categoryId);
					}
					finally
					{
						Cursor.Current = Cursors.Default;
					}

					treeViewCategory.Focus();
				}
			}
		}

		public void Activate()
		{
			currentScreen = Screen.Current;
		}

		/// <summary>
		/// Sizes the tree and the panel to the desktop left visible by the input panel. For
		/// example, a visible desktop of 240 by 200 with an offset of 0 gives the tree (-1, 0, 242,
		/// 201) and the panel (0, 0, 240, 201).
		/// </summary>
		public void GotFocus()
		{
			Screen screen = Screen.Current;

			Rectangle visibleDesktop = screen.GetVisibleDesktop(inputPanel);

			int offset = screen.Offset;
			treeViewCategory.Bounds = new Rectangle(-1, 0, visibleDesktop.Width + 2, visibleDesktop.Height + 1 + offset);
			panelCategories.Bounds = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 1);
		}

		public void NotifyInsertCategory(Category category)
		{
			LoadCategories(category.Id);
		}

		public void NotifyUpdateCategory(Category category)
		{
			LoadCategories(category.Id);
		}

		public void NotifyDeleteCategory(int categoryId)
		{
			LoadCategories(-1);
		}

		public void CloseForm()
		{
			// The notifier's list is static, so without this the closed form would go on receiving
			// notifications.
			categoryNotifier.Unregister((CategoryObserver) formCategories);
			parentForm.BringToFront();
		}

		public void RegisterFormCategories(Form formCategories)
		{
			this.formCategories = formCategories;
		}

		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		public void RegisterTreeViewCategory(TreeView treeViewCategory)
		{
			this.treeViewCategory = treeViewCategory;
		}

		public void RegisterMenuItemContextCutCategory(MenuItem menuItemContextCutCategory)
		{
			this.menuItemContextCutCategory = menuItemContextCutCategory;
		}

		public void RegisterMenuItemContextCopyCategory(MenuItem menuItemContextCopyCategory)
		{
			this.menuItemContextCopyCategory = menuItemContextCopyCategory;
		}

		public void RegisterMenuItemContextPasteCategory(MenuItem menuItemContextPasteCategory)
		{
			this.menuItemContextPasteCategory = menuItemContextPasteCategory;
		}

		public void RegisterMenuItemContextModifyCategory(MenuItem menuItemContextModifyCategory)
		{
			this.menuItemContextModifyCategory = menuItemContextModifyCategory;
		}

		public void RegisterMenuItemContextDeleteCategory(MenuItem menuItemContextDeleteCategory)
		{
			this.menuItemContextDeleteCategory = menuItemContextDeleteCategory;
		}

		public void RegisterPanelCategories(Panel panelCategories)
		{
			this.panelCategories = panelCategories;
		}

		/// <summary>
		/// Rebuilds the tree from scratch and selects the node whose id equals the argument. If no
		/// node is selected at the end, it falls back to the root.
		/// </summary>
		private void LoadCategories(int id)
		{
			treeViewCategory.BeginUpdate();

			treeViewCategory.Nodes.Clear();
	
			DataSet categories = CategoryMapper.LoadViewList();
			DataTable tableCategories = categories.Tables[0];
	
			TreeNode rootNode = new TreeNode(Category.ALL_CATEGORIES);
			// The root is tagged -1, the ParentId of top-level rows, so FindNode resolves those
			// rows to the root.
			rootNode.Tag = -1;
			rootNode.ImageIndex = 0;
			rootNode.SelectedImageIndex = 0;
			treeViewCategory.Nodes.Add(rootNode);
	
			TreeNode parentNode = null;
			TreeNode node;
			DataRow row;
			// Holds the ParentId of the previous row, so consecutive siblings reuse the same
			// parent node without a new search.
			int ixParentId = 0;
			int currentParentId;
			int currentCategoryId;
			int nRows = tableCategories.Rows.Count;
			for (int i = 0; i < nRows; i++)
			{ 
				row = tableCategories.Rows[i];
				currentParentId = (int) row["ParentId"];
	
				// Each parent must come before its children in the rows. For example, rows (5,
				// parent -1), (6, parent -1), (7, parent 5) look up the root once, reuse it for 6,
				// then search for the node tagged 5.
				if (ixParentId != currentParentId)
				{
					parentNode = FindNode(rootNode, (int) row["ParentId"]);
				}
	
				currentCategoryId = (int) row["Id"];
				node = new TreeNode((string) row["Name"]);
				node.Tag = currentCategoryId;
				// The type id doubles as the icon index, which AddCategory later reads back as a
				// CategoryType.
				node.ImageIndex = (int) row["TypeId"];
				node.SelectedImageIndex = node.ImageIndex;
				parentNode.Nodes.Add(node);
	
				if (currentCategoryId == id)
				{
					treeViewCategory.SelectedNode = node;
				}
	
				ixParentId = currentParentId;
			}
	
			if (treeViewCategory.SelectedNode == null)
			{
				treeViewCategory.SelectedNode = rootNode;
			}

			treeViewCategory.ExpandAll();

			treeViewCategory.EndUpdate();
		}

		/// <summary>
		/// Searches depth-first, checking a node before its children. It returns the first node
		/// whose tag equals the id, or null if none does.
		/// </summary>
		private TreeNode FindNode(TreeNode root, int categoryId)
		{
			if ((int) root.Tag == categoryId)
			{
				return root;
			}

			TreeNode p;
			for (int i = 0; i < root.Nodes.Count; i++)
			{
				p = FindNode(root.Nodes[i], categoryId);

				if (p != null)
				{
					return p;
				}
			}

			return null;
		}
	}
}
