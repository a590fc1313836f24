/*
 * Shows the currency list on a Windows CE form and hands all of its behaviour to a
 * CurrenciesMediator. The constructor builds the controls and passes each one the mediator needs
 * through its Register methods. Only then does it call Init, which sizes the columns, fills the
 * list and subscribes the form to currency changes. Menu clicks, selection changes, focus,
 * activation, input-panel changes and the three observer callbacks each forward to one mediator
 * method. Every forwarding call except the close handler catches exceptions and shows them through
 * ErrorMessageBox.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
    /// <summary>
    /// Implements CurrencyObserver so the mediator can register this form with a CurrencyNotifier;
    /// the three Notify methods below are the observer callbacks.
    /// </summary>
    public class CurrenciesForm : System.Windows.Forms.Form, CurrencyObserver
    {
        private System.Windows.Forms.MainMenu mainMenu;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderRate;
        private System.Windows.Forms.ListView listViewCurrency;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem menuItemContextModifyCurrency;
        private System.Windows.Forms.MenuItem menuItemMainAddCurrency;
        private System.Windows.Forms.MenuItem menuItemContextDeleteCurrency;
        private System.Windows.Forms.Panel panelCurrencies;

        /// <summary>
        /// Created in the constructor and kept for the form's lifetime; the mapping from list rows
        /// to currency ids lives there, not in the form.
        /// </summary>
        private CurrenciesMediator mediator;

        public CurrenciesForm(System.Windows.Forms.Form parentForm)
        {
            // Must run first, because the Register calls below pass these fields, which stay null
            // until InitializeComponents creates the controls.
            this.InitializeComponents();
            this.mediator = new CurrenciesMediator();

            // All registrations must come before Init, because Init reads the column headers and
            // the list view and casts the registered form to CurrencyObserver.
            this.mediator.RegisterFormCurrencies(this);
            this.mediator.RegisterParentForm(parentForm);
            this.mediator.RegisterInputPanel(this.inputPanel);
            this.mediator.RegisterListViewCurrency(this.listViewCurrency);
            this.mediator.RegisterMenuItemContextModifyCurrency(this.menuItemContextModifyCurrency);
            this.mediator.RegisterMenuItemContextDeleteCurrency(this.menuItemContextDeleteCurrency);
            this.mediator.RegisterColumnHeaderName(this.columnHeaderName);
            this.mediator.RegisterColumnHeaderRate(this.columnHeaderRate);
            this.mediator.RegisterPanelCurrencies(this.panelCurrencies);

            // Exceptions from Init are not caught here, so a failure while loading currencies
            // propagates out of the constructor to whoever creates the form.
            this.mediator.Init();
        }

        /// <summary>
        /// Creates the controls, wires their events to the handlers below and nests the list view
        /// inside the panel inside the form; no bounds are set here, because the mediator sizes
        /// them later.
        /// </summary>
        private void InitializeComponents()
        {
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemMainAddCurrency = new System.Windows.Forms.MenuItem();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.listViewCurrency = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderRate = new System.Windows.Forms.ColumnHeader();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemContextModifyCurrency = new System.Windows.Forms.MenuItem();
            this.menuItemContextDeleteCurrency = new System.Windows.Forms.MenuItem();
            this.panelCurrencies = new System.Windows.Forms.Panel();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemMainAddCurrency);
            // 
            // menuItemMainAddCurrency
            // 
            this.menuItemMainAddCurrency.Text = "New";
            // New sits on the main menu and is always available, while Edit and Delete sit in the
            // list's context menu and depend on the selection.
            this.menuItemMainAddCurrency.Click += new System.EventHandler(this.menuItemMainAddCurrency_Click);
            // 
            // inputPanel
            // 
            this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
            // 
            // listViewCurrency
            // 
            this.listViewCurrency.Columns.Add(this.columnHeaderName);
            this.listViewCurrency.Columns.Add(this.columnHeaderRate);
            // The context menu belongs to the list, and the mediator enables or disables its two
            // items each time the selection changes.
            this.listViewCurrency.ContextMenu = this.contextMenu;
            this.listViewCurrency.FullRowSelect = true;
            this.listViewCurrency.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewCurrency.View = System.Windows.Forms.View.Details;
            // Each selection change runs SetCurrency, which decides whether Edit and Delete are
            // enabled.
            this.listViewCurrency.SelectedIndexChanged += new System.EventHandler(this.listViewCurrency_SelectedIndexChanged);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Name";
            // 
            // columnHeaderRate
            // 
            this.columnHeaderRate.Text = "Rate";
            this.columnHeaderRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.Add(this.menuItemContextModifyCurrency);
            this.contextMenu.MenuItems.Add(this.menuItemContextDeleteCurrency);
            // 
            // menuItemContextModifyCurrency
            // 
            this.menuItemContextModifyCurrency.Text = "Edit...";
            this.menuItemContextModifyCurrency.Click += new System.EventHandler(this.menuItemContextModifyCurrency_Click);
            // 
            // menuItemContextDeleteCurrency
            // 
            this.menuItemContextDeleteCurrency.Text = "Delete";
            this.menuItemContextDeleteCurrency.Click += new System.EventHandler(this.menuItemContextDeleteCurrency_Click);
            // 
            // listViewCurrency
            // 
            this.listViewCurrency.Parent = panelCurrencies;
            // 
            // panelCurrencies
            // 
            this.panelCurrencies.Parent = this;
            // 
            // CurrenciesForm
            // 
            this.Menu = this.mainMenu;
            // GotFocus resizes the list to the visible desktop, Closed unsubscribes the form and
            // brings the parent forward, and Activated recomputes column widths when the screen
            // has changed.
            this.GotFocus += new System.EventHandler(this.CurrenciesForm_GotFocus);
            this.Closed += new System.EventHandler(this.CurrenciesForm_Closed);
            this.Activated += new System.EventHandler(this.CurrenciesForm_Activated);
        }
        /// <summary>
        /// Disposes the list view, panel and input panel explicitly before the base disposal,
        /// whatever the value of the disposing flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.listViewCurrency.Dispose();
            this.panelCurrencies.Dispose();
            this.inputPanel.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Observer callback for an added currency: the mediator reloads the list and selects the
        /// new row, and errors are shown rather than thrown back into the notifier.
        /// </summary>
        public void NotifyInsertCurrency(Currency currency)
        {
            try
            {
                this.mediator.NotifyInsertCurrency(currency);
            }
            catch(Exception e)
            {
                ErrorMessageBox.Show(e);
            }
        }
        /// <summary>
        /// Handled like an insert: the list is reloaded with the changed currency selected.
        /// </summary>
        public void NotifyUpdateCurrency(Currency currency)
        {
            try
            {
                this.mediator.NotifyUpdateCurrency(currency);
            }
            catch(Exception e)
            {
                ErrorMessageBox.Show(e);
            }
        }
        /// <summary>
        /// A deletion passes only the id, and the mediator reloads the list with no row selected.
        /// </summary>
        public void NotifyDeleteCurrency(int currencyId)
        {
            try
            {
                this.mediator.NotifyDeleteCurrency(currencyId);
            }
            catch(Exception e)
            {
                ErrorMessageBox.Show(e);
            }
        }

        /// <summary>
        /// Opens the currency dialog through the mediator; the list changes only when a
        /// notification comes back.
        /// </summary>
        private void menuItemMainAddCurrency_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.mediator.AddCurrency();
            }
            catch(Exception f)
            {
                ErrorMessageBox.Show(f);
            }
        }
        /// <summary>
        /// The mediator does nothing here unless exactly one row is selected.
        /// </summary>
        private void menuItemContextModifyCurrency_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.mediator.ModifyCurrency();
            }
            catch(Exception f)
            {
                ErrorMessageBox.Show(f);
            }
        }
        /// <summary>
        /// The mediator asks for confirmation before it deletes the selected currency.
        /// </summary>
        private void menuItemContextDeleteCurrency_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.mediator.DeleteCurrency();
            }
            catch(Exception f)
            {
                ErrorMessageBox.Show(f);
            }
        }
        private void listViewCurrency_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                this.mediator.SetCurrency();
            }
            catch(Exception f)
            {
                ErrorMessageBox.Show(f);
            }
        }
        /// <summary>
        /// Showing or hiding the soft input panel changes the visible desktop, so this runs the
        /// same layout method as GotFocus to resize the list and the panel.
        /// </summary>
        private void inputPanel_EnabledChanged(object sender, System.EventArgs e)
        {
            try
            {
                this.mediator.GotFocus();
            }
            catch(Exception f)
            {
                ErrorMessageBox.Show(f);
            }
        }
        private void CurrenciesForm_GotFocus(object sender, System.EventArgs e)
        {
            try
            {
                this.mediator.GotFocus();
            }
            catch(Exception f)
            {
                ErrorMessageBox.Show(f);
            }
        }
        /// <summary>
        /// Unlike the other handlers, this one swallows exceptions silently, so a failure to
        /// unregister or to bring the parent forward shows nothing.
        /// </summary>
        private void CurrenciesForm_Closed(object sender, System.EventArgs e)
        {
            try
            {
                this.mediator.CloseForm();
            }
            catch(Exception)
            {
            }
        }
        /// <summary>
        /// Activate changes the column widths only when the current screen differs from the one it
        /// last saw.
        /// </summary>
        private void CurrenciesForm_Activated(object sender, System.EventArgs e)
        {
            try
            {
                this.mediator.Activate();
            }
            catch(Exception f)
            {
                ErrorMessageBox.Show(f);
            }
        }
    }
}
