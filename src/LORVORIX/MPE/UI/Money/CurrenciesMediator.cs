/*
 * Keeps the currency list form in step with the stored currencies and with the screen. After the
 * form registers its controls, Init sizes the columns, loads rows from CurrencyMapper.LoadViewList
 * and subscribes the form to a CurrencyNotifier. LoadCurrencies rebuilds the list and the parallel
 * currencyIds list together, so a selected index maps to a currency id. ModifyCurrency,
 * DeleteCurrency and SetCurrency all rely on that mapping. Insert, update and delete notifications
 * reload the whole list and select the affected row where there is one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;

namespace LORVORIX.MPE.UI.Money
{
    public class CurrenciesMediator
    {
        private Form formCurrencies;
        private Form parentForm;
        private InputPanel inputPanel;
        private ListView listViewCurrency;
        private MenuItem menuItemContextModifyCurrency;
        private MenuItem menuItemContextDeleteCurrency;
        private ColumnHeader columnHeaderName;
        private ColumnHeader columnHeaderRate;
        private Panel panelCurrencies;

        /// <summary>
        /// Parallel to the list items: index i holds the Id of list row i, and both are rebuilt
        /// together in LoadCurrencies.
        /// </summary>
        private ArrayList currencyIds;
        /// <summary>
        /// Id of the row flagged IsLocal in the last load; SetCurrency compares the selection
        /// against it.
        /// </summary>
        private int localCurrencyId;

        private CurrencyNotifier currencyNotifier;

        /// <summary>
        /// Null until the first Activate, then remembered so that column widths are recomputed only
        /// when the screen changes.
        /// </summary>
        private Screen currentScreen;

        public CurrenciesMediator()
        {
            this.currencyIds = new ArrayList();
        }

        public void Init()
        {
            // Activate runs before LoadCurrencies so the columns are sized first; -1 is passed as
            // the id to select, and a row is selected only if its Id equals that value.
            this.Activate();
            this.LoadCurrencies(-1);
            this.currencyNotifier = new CurrencyNotifier();
            // The registered form is cast to CurrencyObserver, so RegisterFormCurrencies must have
            // received a form that implements it.
            this.currencyNotifier.Register((CurrencyObserver)this.formCurrencies);
        }
        /// <summary>
        /// Enables Edit and Delete only for a single selection, and disables Delete for the local
        /// currency unless it is the only row. With three rows and the local one selected, Edit is
        /// on and Delete off; one local row alone turns both on; no selection turns both off.
        /// </summary>
        public void SetCurrency()
        {
            if(this.listViewCurrency.SelectedIndices.Count == 1)
            {
                if(this.localCurrencyId == (int)this.currencyIds[this.listViewCurrency.SelectedIndices[0]])
                {
                    if(this.listViewCurrency.Items.Count == 1)
                    {
                        this.menuItemContextModifyCurrency.Enabled = true;
                        this.menuItemContextDeleteCurrency.Enabled = true;
                    }
                    else
                    {
                        this.menuItemContextModifyCurrency.Enabled = true;
                        this.menuItemContextDeleteCurrency.Enabled = false;
                    }
                }
                else
                {
                    this.menuItemContextModifyCurrency.Enabled = true;
                    this.menuItemContextDeleteCurrency.Enabled = true;
                }
            }
            else
            {
                this.menuItemContextModifyCurrency.Enabled = false;
                this.menuItemContextDeleteCurrency.Enabled = false;
            }
        }

        public void AddCurrency()
        {
            // The flag passed to CurrencyForm is true only when the list has no rows.
            if(this.listViewCurrency.Items.Count == 0)
            {
                FormManager.ShowDialogForm(this.formCurrencies, new CurrencyForm(this.formCurrencies, true));
            }
            else
            {
                FormManager.ShowDialogForm(this.formCurrencies, new CurrencyForm(this.formCurrencies, false));
            }
        }
        public void ModifyCurrency()
        {
            if(this.listViewCurrency.SelectedIndices.Count == 1)
            {
                // The dialog receives the currency id looked up in currencyIds at the selected
                // index.
                FormManager.ShowDialogForm(
                    this.formCurrencies, 
                    new CurrencyForm(
                        this.formCurrencies, 
                        (int)this.currencyIds[this.listViewCurrency.SelectedIndices[0]]));
            }
        }
        public void DeleteCurrency()
        {
            if(this.listViewCurrency.SelectedIndices.Count == 1)
            {
                if(DeleteCurrencyMessageBox.Show() == System.Windows.Forms.DialogResult.Yes)
                {
                    int deletedCurrencyId = (int)this.currencyIds[this.listViewCurrency.SelectedIndices[0]];
                    // The currency is removed from storage first and the notifier is told
                    // afterwards; the list itself is rebuilt in NotifyDeleteCurrency, not here.
                    CurrencyMapper.Delete(deletedCurrencyId);
                    CurrencyNotifier.Delete(deletedCurrencyId);
                }
            }
        }

        public void Activate()
        {
            // For example, a screen 240 wide gives a name column of 140 and a rate column of 100.
            Screen activeScreen = Screen.Current;
            if(this.currentScreen == null
                || !this.currentScreen.Equals(activeScreen))
            {
                this.columnHeaderName.Width = activeScreen.Bounds.Width - 100;
                this.columnHeaderRate.Width = 100;
                this.currentScreen = Screen.Current;
            }
        }
        public void GotFocus()
        {
            Screen screen = Screen.Current;
            // The visible desktop is the area the input panel leaves free. With a desktop of 240
            // by 268 and an offset of 0, the list gets (-1, 0, 242, 269) and the panel (0, 0, 240,
            // 269), so the list reaches one pixel past each side of its panel.
            Rectangle desktop = screen.GetVisibleDesktop(this.inputPanel);
            int screenOffset = screen.Offset;
            this.listViewCurrency.Bounds = new Rectangle(-1, 0, desktop.Width + 2, desktop.Height + 1 + screenOffset);
            this.panelCurrencies.Bounds = new Rectangle(0, 0, desktop.Width, desktop.Height + 1);
        }
        public void NotifyInsertCurrency(Currency currency)
        {
            this.LoadCurrencies(currency.Id);
        }
        public void NotifyUpdateCurrency(Currency currency)
        {
            this.LoadCurrencies(currency.Id);
        }
        public void NotifyDeleteCurrency(int currencyId)
        {
            this.LoadCurrencies(-1);
        }
        public void CloseForm()
        {
            // Uses the notifier created in Init, so this depends on Init having run.
            currencyNotifier.Unregister((CurrencyObserver)this.formCurrencies);
            this.parentForm.BringToFront();
        }

        #region Handling Screen Registration
        public void RegisterFormCurrencies(Form formCurrencies)
        {
            this.formCurrencies = formCurrencies;
        }
        public void RegisterParentForm(Form parentForm)
        {
            this.parentForm = parentForm;
        }
        public void RegisterInputPanel(InputPanel inputPanel)
        {
            this.inputPanel = inputPanel;
        }
        public void RegisterListViewCurrency(ListView listViewCurrency)
        {
            this.listViewCurrency = listViewCurrency;
        }
        public void RegisterMenuItemContextModifyCurrency(MenuItem menuItemContextModifyCurrency)
        {
            this.menuItemContextModifyCurrency = menuItemContextModifyCurrency;
        }
        public void RegisterMenuItemContextDeleteCurrency(MenuItem menuItemContextDeleteCurrency)
        {
            this.menuItemContextDeleteCurrency = menuItemContextDeleteCurrency;
        }
        public void RegisterColumnHeaderName(ColumnHeader columnHeaderName)
        {
            this.columnHeaderName = columnHeaderName;
        }
        public void RegisterColumnHeaderRate(ColumnHeader columnHeaderRate)
        {
            this.columnHeaderRate = columnHeaderRate;
        }
        public void RegisterPanelCurrencies(Panel panelCurrencies)
        {
            this.panelCurrencies = panelCurrencies;
        }
        #endregion

        /// <summary>
        /// Clears the list and currencyIds, then adds one row per table row in table order, so the
        /// indices in both stay equal.
        /// </summary>
        private void LoadCurrencies(int id)
        {
            this.listViewCurrency.Items.Clear();
            this.currencyIds.Clear();
            DataTable dataTableCurrency = CurrencyMapper.LoadViewList().Tables[0];
            int currencyId;
            ListViewItem listItem;
            for(int row = 0; row < dataTableCurrency.Rows.Count; row++)
            {
                currencyId = (int)dataTableCurrency.Rows[row]["Id"];
                listItem = new ListViewItem((string)dataTableCurrency.Rows[row]["Name"]);
                // The local currency shows the Local resource text in place of a rate.
                if((bool)dataTableCurrency.Rows[row]["IsLocal"])
                {
                    listItem.SubItems.Add(LORVORIX.MPE.UI.Resource.Text.Local);
                    this.localCurrencyId = currencyId;
                }
                else
                {
                    // Id is cast to int and Rate to double; a column of another type throws
                    // InvalidCastException, which the form's handlers show as an error.
                    listItem.SubItems.Add(((double)dataTableCurrency.Rows[row]["Rate"]).ToString());
                }
                this.listViewCurrency.Items.Add(listItem);
                this.currencyIds.Add(currencyId);
                // Items[row] is the item just added, because both lists were cleared at the start
                // and rows are appended in table order.
                if(currencyId == id)
                {
                    this.listViewCurrency.Items[row].Selected = true;
                }
            }
        }
    }
}
