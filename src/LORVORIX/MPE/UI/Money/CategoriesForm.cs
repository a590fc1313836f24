/*
 * Form showing categories in a tree, with a New menu item and a Cut, Copy, Paste, Edit and Delete
 * context menu. The constructor builds the controls, hands them to a CategoriesMediator and calls
 * its Init. From then on each menu, tree and form event is passed to that mediator. As a
 * CategoryObserver, the form forwards category changes to the same mediator. Mediator exceptions
 * are shown with ErrorMessageBox instead of escaping the handler, and some handlers return focus
 * to the tree.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using LORVORIX.MPE.Domain;
using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI.Money
{
    public class CategoriesForm : Form, CategoryObserver
    {
        private MainMenu mainMenu;
        private InputPanel inputPanel;
        private TreeView treeViewCategory;
        private ContextMenu contextMenu;
        private MenuItem menuItemMainAddCategory;
        private MenuItem menuItemContextModifyCategory;
        private MenuItem menuItemContextDeleteCategory;
        private ImageList imageList;
        private MenuItem menuItemContextCutCategory;
        private MenuItem menuItemContextCopyCategory;
        private MenuItem menuItemContextPasteCategory;
        private MenuItem menuItemSeparator1;
        private Panel panelCategories;
        private CategoriesMediator mediator;

        /// <summary>
        /// InitializeComponents must run first because the Register calls pass the controls it
        /// creates. Init comes last, after every control is registered, and parentForm is handed on
        /// to the mediator.
        /// </summary>
        public CategoriesForm( Form parentForm )
        {
            InitializeComponents();

            treeViewCategory.ContextMenu = contextMenu;

            // mediator
            this.mediator = new CategoriesMediator();
            this.mediator.RegisterFormCategories( this );
            this.mediator.RegisterParentForm( parentForm );
            this.mediator.RegisterInputPanel( inputPanel );
            this.mediator.RegisterTreeViewCategory( treeViewCategory );
            this.mediator.RegisterMenuItemContextCutCategory( menuItemContextCutCategory );
            this.mediator.RegisterMenuItemContextCopyCategory( menuItemContextCopyCategory );
            this.mediator.RegisterMenuItemContextPasteCategory( menuItemContextPasteCategory );
            this.mediator.RegisterMenuItemContextModifyCategory( menuItemContextModifyCategory );
            this.mediator.RegisterMenuItemContextDeleteCategory( menuItemContextDeleteCategory );
            this.mediator.RegisterPanelCategories( panelCategories );
            this.mediator.Init();
        }

        /// <summary>
        /// Creates every control before wiring any of them. The menus, input panel, tree, context
        /// menu and image list then get their text and handlers. Finally the tree is placed in the
        /// panel and the panel in the form.
        /// </summary>
        private void InitializeComponents()
        {
            this.mainMenu = new MainMenu();
            this.menuItemMainAddCategory = new MenuItem();
            this.inputPanel = new InputPanel();
            this.treeViewCategory = new TreeView();
            this.contextMenu = new ContextMenu();
            this.menuItemContextCutCategory = new MenuItem();
            this.menuItemContextCopyCategory = new MenuItem();
            this.menuItemContextPasteCategory = new MenuItem();
            this.menuItemContextModifyCategory = new MenuItem();
            this.menuItemContextDeleteCategory = new MenuItem();
            this.imageList = new ImageList();
            this.menuItemSeparator1 = new MenuItem();
            this.panelCategories = new Panel();

            // mainMenu
            this.mainMenu.MenuItems.Add( this.menuItemMainAddCategory );

            // menuItemMainAddCategory
            this.menuItemMainAddCategory.Text = "New";
            this.menuItemMainAddCategory.Click += new
                EventHandler( this.menuItemMainAddCategory_Click );

            // inputPanel
            this.inputPanel.EnabledChanged +=
                new EventHandler( inputPanel_EnabledChanged );

            // treeViewCategory
            this.treeViewCategory.ImageList = imageList;
            this.treeViewCategory.AfterSelect += new
               TreeViewEventHandler( this.treeViewCategory_AfterSelect );

            // contextMenu
            this.contextMenu.MenuItems.Add( this.menuItemContextCutCategory );
            this.contextMenu.MenuItems.Add( this.menuItemContextCopyCategory );
            this.contextMenu.MenuItems.Add( this.menuItemContextPasteCategory );
            this.contextMenu.MenuItems.Add( this.menuItemSeparator1 );
            this.contextMenu.MenuItems.Add( this.menuItemContextModifyCategory );
            this.contextMenu.MenuItems.Add( this.menuItemContextDeleteCategory );

            // menuItemContextCutCategory
            this.menuItemContextCutCategory.Text = "Cut";
            this.menuItemContextCutCategory.Click += new
                EventHandler( this.menuItemContextCutCategory_Click );
            // menuItemContextCopyCategory
            this.menuItemContextCopyCategory.Text = "Copy";
            this.menuItemContextCopyCategory.Click += new
                EventHandler( this.menuItemContextCopyCategory_Click );
            // menuItemContextPasteCategory
            this.menuItemContextPasteCategory.Text = "Paste";
            this.menuItemContextPasteCategory.Click += new
                EventHandler( this.menuItemContextPasteCategory_Click );

            // menuItemContextModifyCategory
            this.menuItemContextModifyCategory.Text = "Edit...";
            this.menuItemContextModifyCategory.Click += new
                EventHandler( this.menuItemContextModifyCategory_Click );
            // menuItemContextDeleteCategory
            this.menuItemContextDeleteCategory.Text = "Delete";
            this.menuItemContextDeleteCategory.Click += new
                EventHandler( this.menuItemContextDeleteCategory_Click );

            // imageList
            this.imageList.ImageSize = new Size( 16, 16 );
            // Images are added in this order, so they sit at indexes 0 (None), 1 (Income) and 2
            // (Expense) of the tree's image list.
            this.imageList.Images.Add( new Bitmap( Assembly.GetExecutingAssembly().
                GetManifestResourceStream( "LORVORIX.MPE.UI.Money.None.bmp" ) ) );
            this.imageList.Images.Add( new Bitmap( Assembly.GetExecutingAssembly().
                GetManifestResourceStream( "LORVORIX.MPE.UI.Money.Income.bmp" ) ) );
            this.imageList.Images.Add( new Bitmap( Assembly.GetExecutingAssembly().
                GetManifestResourceStream( "LORVORIX.MPE.UI.Money.Expense.bmp" ) ) );

            // A menu item whose text is a single hyphen is drawn as a separator line, here between
            // Paste and Edit.
            this.menuItemSeparator1.Text = "-";

            // form
            this.treeViewCategory.Parent = this.panelCategories;
            this.panelCategories.Parent = this;
            this.Menu = this.mainMenu;
            this.GotFocus += new EventHandler( this.CategoriesForm_GotFocus );
            this.Closed += new EventHandler( CategoriesForm_Closed );
            this.Activated += new EventHandler( CategoriesForm_Activated );
        }

        /// <summary>
        /// The input panel is a component rather than a child control, so it is released here
        /// together with the tree and panel before the base cleanup.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            this.treeViewCategory.Dispose();
            this.panelCategories.Dispose();
            this.inputPanel.Dispose();

            base.Dispose( disposing );
        }

        /// <summary>
        /// Category notices are passed to the mediator. Any exception is shown here rather than
        /// thrown back to the code that raised the notice.
        /// </summary>
        public void NotifyInsertCategory( Category category )
        {
            try
            {
                mediator.NotifyInsertCategory( category );
            }
            catch ( Exception e )
            {
                ErrorMessageBox.Show( e );
            }
        }

        public void NotifyUpdateCategory( Category category )
        {
            try
            {
                mediator.NotifyUpdateCategory( category );
            }
            catch ( Exception e )
            {
                ErrorMessageBox.Show( e );
            }
        }

        /// <summary>
        /// Only the id is passed on for a deletion.
        /// </summary>
        public void NotifyDeleteCategory( int categoryId )
        {
            try
            {
                mediator.NotifyDeleteCategory( categoryId );
            }
            catch ( Exception e )
            {
                ErrorMessageBox.Show( e );
            }
        }

        #region Menu Events

        /// <summary>
        /// On failure the error is shown and focus goes back to the tree. Edit, Delete and Paste
        /// follow the same pattern, while Cut and Copy only show the error.
        /// </summary>
        private void menuItemMainAddCategory_Click( object sender, EventArgs e )
        {
            try
            {
                mediator.AddCategory();
            }
            catch ( Exception ex )
            {
                ErrorMessageBox.Show( ex );
                this.treeViewCategory.Focus();
            }
        }

        private void menuItemContextModifyCategory_Click( object sender, EventArgs e )
        {
            try
            {
                mediator.ModifyCategory();
            }
            catch ( Exception ex )
            {
                ErrorMessageBox.Show( ex );
                this.treeViewCategory.Focus();
            }
        }

        private void menuItemContextDeleteCategory_Click( object sender, EventArgs e )
        {
            try
            {
                mediator.DeleteCategory();
            }
            catch ( Exception ex )
            {
                ErrorMessageBox.Show( ex );
                this.treeViewCategory.Focus();
            }
        }

        #endregion

        #region Control Events

        /// <summary>
        /// Each selection change is reported to the mediator without the event arguments.
        /// </summary>
        private void treeViewCategory_AfterSelect( object sender,
            TreeViewEventArgs e )
        {
            try
            {
                mediator.SetCategory();
            }
            catch ( Exception ex )
            {
                ErrorMessageBox.Show( ex );
            }
        }

        /// <summary>
        /// Showing or hiding the input panel changes the free screen area, so it is handled the
        /// same way as regaining focus.
        /// </summary>
        private void inputPanel_EnabledChanged( object sender, EventArgs e )
        {
            try
            {
                mediator.GotFocus();
            }
            catch ( Exception ex )
            {
                ErrorMessageBox.Show( ex );
            }
        }

        private void CategoriesForm_GotFocus( object sender, EventArgs e )
        {
            try
            {
                mediator.GotFocus();
            }
            catch ( Exception ex )
            {
                ErrorMessageBox.Show( ex );
            }
        }

        /// <summary>
        /// Runs after the form has closed, and any failure here is ignored rather than shown.
        /// </summary>
        private void CategoriesForm_Closed( object sender, EventArgs e )
        {
            try
            {
                mediator.CloseForm();
            }
            catch ( Exception )
            {
                // form may not exist
            }
        }

        private void menuItemContextCutCategory_Click( object sender, System.EventArgs e )
        {
            try
            {
                mediator.CutCategory();
            }
            catch ( Exception ex )
            {
                ErrorMessageBox.Show( ex );
            }
        }

        private void menuItemContextCopyCategory_Click( object sender, System.EventArgs e )
        {
            try
            {
                mediator.CopyCategory();
            }
            catch ( Exception ex )
            {
                ErrorMessageBox.Show( ex );
            }
        }

        private void menuItemContextPasteCategory_Click( object sender, System.EventArgs e )
        {
            try
            {
                mediator.PasteCategory();
            }
            catch ( Exception ex )
            {
                ErrorMessageBox.Show( ex );
                this.treeViewCategory.Focus();
            }
        }
        #endregion

        #region Form Events

        /// <summary>
        /// Public, unlike the other handlers, and forwards each activation to the mediator's
        /// Activate.
        /// </summary>
        public void CategoriesForm_Activated( object sender, System.EventArgs e )
        {
            try
            {
                mediator.Activate();
            }
            catch ( Exception ex )
            {
                ErrorMessageBox.Show( ex );
            }
        }
        #endregion
    }
}
