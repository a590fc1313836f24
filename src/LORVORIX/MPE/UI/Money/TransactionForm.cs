/*
 * Builds a Windows CE form for creating or editing one transaction and hands all of its behaviour
 * to a TransactionMediator. Construction builds the controls, registers them with a fresh
 * mediator, and then initialises the mediator either from a date for a new transaction or from a
 * transaction id for an existing one. Every control event, every close and every observer
 * notification for currencies, categories and splits is forwarded to a single mediator method.
 * When a call fails, the three cancel buttons are hidden while the error is shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

using LORVORIX.MPE.UI;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
  /// <summary>
  /// Handle a new or existing transaction.
  /// </summary>
  public class TransactionForm : Form, CategoryObserver, CurrencyObserver, SplitObserver
  {
    /// <summary>
    /// Create the gui and register the controls with the mediator.
    /// </summary>
    public TransactionForm(Form parentForm, DateTime date, Account account, Boolean scheduled, Boolean allowCrossProfileTransfers)
    {
      // Creates a new transaction for the given date and account. The three steps must stay in
      // this order: the controls must exist before InitMediator registers them, or the mediator
      // would hold nulls, and registration must finish before Init fills them.
      InitializeComponents();
      InitMediator(parentForm);
      mediator.Init(date, account, scheduled, allowCrossProfileTransfers);
    }

    /// <summary>
    /// Opens an existing transaction by its id, following the same build, register and initialise
    /// order as the other constructor. No date or scheduled flag is passed, so whatever Init does
    /// with those comes from the stored transaction.
    /// </summary>
    public TransactionForm(Form parentForm, int transactionId, Account account, Boolean allowCrossProfileTransfers)
    {
      InitializeComponents();
      InitMediator(parentForm);
      mediator.Init(transactionId, account, allowCrossProfileTransfers);
    }

    /// <summary>
    /// Gives a new mediator a reference to this form, the parent form and every control, including
    /// labels, tab pages, column headers and menu items, so the mediator can read, fill, enable and
    /// relabel them itself. Each form instance gets its own mediator, so no transaction state is
    /// shared between open forms.
    /// </summary>
    private void InitMediator(Form parentForm)
    {
      // The only assignment of mediator; every handler below dereferences it, so InitMediator must
      // run before any event can fire.
      mediator = new TransactionMediator();
      mediator.RegisterFormTransaction(this);
      // The parent form is kept so the mediator can bring it back to the front when this form
      // closes.
      mediator.RegisterParentForm(parentForm);
      mediator.RegisterTextBoxDescription(textBoxDescription);
      mediator.RegisterComboBoxAction(comboBoxAction);
      mediator.RegisterComboBoxCategory(comboBoxCategory);
      mediator.RegisterNumericTextBoxAmount(numericTextBoxAmount);
      mediator.RegisterCheckBoxReconciled(checkBoxReconciled);
      // The soft input panel is passed as well, so the mediator can resize or enable the layout
      // when the on-screen keyboard appears.
      mediator.RegisterInputPanel(inputPanel);
      mediator.RegisterComboBoxCurrency(comboBoxCurrency);
      mediator.RegisterTextBoxReference(textBoxReference);
      mediator.RegisterDateTimePicker(dateTimePicker);
      mediator.RegisterCheckBoxRepeat(checkBoxRepeat);
      mediator.RegisterNumericUpDownEvery(numericUpDownEvery);
      mediator.RegisterComboBoxRepeatType(comboBoxRepeatType);
      mediator.RegisterDateTimePickerStopAfter(dateTimePickerStopAfter);
      mediator.RegisterCancelButtonGeneral(cancelButtonGeneral);
      mediator.RegisterCancelButtonRepeat(cancelButtonRepeat);
      mediator.RegisterCancelButtonSplit(cancelButtonSplit);
      // The tab control and its pages are registered so the mediator can react to SwitchTab with
      // the current tab.
      mediator.RegisterTabControlTransaction(tabControlTransaction);
      mediator.RegisterTabPageGeneral(tabPageGeneral);
      mediator.RegisterTabPageSplit(tabPageSplit);
      mediator.RegisterLabelReference(labelReference);
      mediator.RegisterLabelReconciled(labelReconciled);
      mediator.RegisterLabelAmount(labelAmount);
      mediator.RegisterLabelCategory(labelCategory);
      mediator.RegisterLabelAction(labelAction);
      mediator.RegisterLabelDescription(labelDescription);
      mediator.RegisterLabelDate(labelDate);
      mediator.RegisterTabPageRepeat(tabPageRepeat);
      mediator.RegisterLabelStopAfter(labelStopAfter);
      mediator.RegisterLabelEvery(labelEvery);
      mediator.RegisterCheckBoxSplit(checkBoxSplit);
      mediator.RegisterListViewSplit(listViewSplit);
      mediator.RegisterColumnHeaderSplitCategory(columnHeaderSplitCategory);
      mediator.RegisterColumnHeaderSplitAmount(columnHeaderSplitAmount);
      mediator.RegisterLabelSplitTotalTitle(labelSplitTotalTitle);
      mediator.RegisterLabelSplitTotalContent(labelSplitTotalContent);
      mediator.RegisterMenuItemAdd(menuItemAdd);
      mediator.RegisterMenuItemModifySplit(menuItemModifySplit);
      mediator.RegisterMenuItemDeleteSplit(menuItemDeleteSplit);
      mediator.RegisterPanelTransaction(panelTransaction);
    }

    /// <summary>
    /// Creates and wires every control by hand. It only instantiates, parents, labels, sets initial
    /// enabled states and attaches event handlers. Positions and sizes are not set here.
    /// </summary>
    private void InitializeComponents()
    {
      // All controls are instantiated first so the parent assignments and menu additions below
      // never meet a null reference.
      this.mainMenu = new System.Windows.Forms.MainMenu();
      this.menuItemTools = new System.Windows.Forms.MenuItem();
      this.menuItemCurrencies = new System.Windows.Forms.MenuItem();
      this.menuItemCategories = new System.Windows.Forms.MenuItem();
      this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
      this.tabControlTransaction = new System.Windows.Forms.TabControl();
      this.tabPageGeneral = new System.Windows.Forms.TabPage();
      this.tabPageSplit = new System.Windows.Forms.TabPage();
      this.textBoxReference = new System.Windows.Forms.TextBox();
      this.labelReference = new System.Windows.Forms.Label();
      this.labelReconciled = new System.Windows.Forms.Label();
      this.checkBoxReconciled = new System.Windows.Forms.CheckBox();
      this.comboBoxCurrency = new System.Windows.Forms.ComboBox();
      this.labelAmount = new System.Windows.Forms.Label();
      this.comboBoxCategory = new System.Windows.Forms.ComboBox();
      this.labelCategory = new System.Windows.Forms.Label();
      this.comboBoxAction = new System.Windows.Forms.ComboBox();
      this.labelAction = new System.Windows.Forms.Label();
      this.textBoxDescription = new System.Windows.Forms.TextBox();
      this.labelDescription = new System.Windows.Forms.Label();
      this.labelDate = new System.Windows.Forms.Label();
      this.tabPageRepeat = new System.Windows.Forms.TabPage();
      this.labelStopAfter = new System.Windows.Forms.Label();
      this.comboBoxRepeatType = new System.Windows.Forms.ComboBox();
      this.labelEvery = new System.Windows.Forms.Label();
      this.numericUpDownEvery = new System.Windows.Forms.NumericUpDown();
      this.checkBoxRepeat = new System.Windows.Forms.CheckBox();
      // CancelButton, DateTimePicker and NumericTextBox come from LORVORIX.MPE.UI rather than
      // System.Windows.Forms.
      this.cancelButtonGeneral = new LORVORIX.MPE.UI.CancelButton();
      this.cancelButtonRepeat = new LORVORIX.MPE.UI.CancelButton();
      this.cancelButtonSplit = new LORVORIX.MPE.UI.CancelButton();
      this.dateTimePicker = new LORVORIX.MPE.UI.DateTimePicker();
      this.dateTimePickerStopAfter = new LORVORIX.MPE.UI.DateTimePicker();
      this.numericTextBoxAmount = new LORVORIX.MPE.UI.NumericTextBox();
      this.checkBoxSplit = new System.Windows.Forms.CheckBox();
      this.listViewSplit = new System.Windows.Forms.ListView();
      this.columnHeaderSplitCategory = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderSplitAmount = new System.Windows.Forms.ColumnHeader();
      this.labelSplitTotalTitle = new System.Windows.Forms.Label();
      this.labelSplitTotalContent = new System.Windows.Forms.Label();
      this.menuItemAdd = new System.Windows.Forms.MenuItem();
      this.menuItemModifySplit = new System.Windows.Forms.MenuItem();
      this.menuItemDeleteSplit = new System.Windows.Forms.MenuItem();
      this.contextMenuSplit = new System.Windows.Forms.ContextMenu();
      this.panelTransaction = new System.Windows.Forms.Panel();
      
      // 
      // mainMenu
      // 
      this.mainMenu.MenuItems.Add(this.menuItemAdd);
      // The main menu bar holds two entries: "New", which calls mediator.Add, and "Tools", which
      // opens the currency and category lists.
      this.mainMenu.MenuItems.Add(this.menuItemTools);
      // 
      // contextMenuSplit
      // 
      this.contextMenuSplit.MenuItems.Add(this.menuItemModifySplit);
      // This context menu is attached to the split list, so its edit and delete entries act on the
      // split the mediator has recorded as current.
      this.contextMenuSplit.MenuItems.Add(this.menuItemDeleteSplit);
      // 
      // menuItemAdd
      // 
      this.menuItemAdd.Text = "New";
      // Wires "New" to menuItemAdd_Click.
      this.menuItemAdd.Click += new System.EventHandler(this.menuItemAdd_Click);
      // 
      // menuItemModifySplit
      // 
      this.menuItemModifySplit.Text = "Edit...";
      this.menuItemModifySplit.Click += new System.EventHandler(this.menuItemModifySplit_Click);
      // 
      // menuItemDeleteSplit
      // 
      this.menuItemDeleteSplit.Text = "Delete";
      this.menuItemDeleteSplit.Click += new System.EventHandler(this.menuItemDeleteSplit_Click);
      // 
      // menuItemTools
      // 
      this.menuItemTools.MenuItems.Add(this.menuItemCurrencies);
      this.menuItemTools.MenuItems.Add(this.menuItemCategories);
      // The Tools submenu lets currencies and categories be managed without leaving this form.
      // Changes come back through the observer methods below.
      this.menuItemTools.Text = "Tools";
      // 
      // menuItemCurrencies
      // 
      this.menuItemCurrencies.Text = "Currencies...";
      this.menuItemCurrencies.Click += new System.EventHandler(this.menuItemCurrencies_Click);
      // 
      // menuItemCategories
      // 
      this.menuItemCategories.Text = "Categories...";
      this.menuItemCategories.Click += new System.EventHandler(this.menuItemCategories_Click);
      // 
      // inputPanel
      // 
      this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
      // 
      // tabControlTransaction
      // 
      this.tabPageGeneral.Parent = this.tabControlTransaction;
      // Tab pages take their order from the order in which they are parented: General is index 0,
      // Split is index 1 and Repeat is index 2.
      this.tabPageSplit.Parent = this.tabControlTransaction;
      this.tabPageRepeat.Parent = this.tabControlTransaction;
      // Starts on the General tab. This is set before the SelectedIndexChanged handler is attached
      // on the next line, so it does not trigger SwitchTab while the mediator is still unassigned.
      this.tabControlTransaction.SelectedIndex = 0;
      // Every tab change after construction goes through mediator.SwitchTab.
      this.tabControlTransaction.SelectedIndexChanged += new System.EventHandler(this.tabControlTransaction_SelectedIndexChanged);
      // 
      // tabPageGeneral
      // 
      this.cancelButtonGeneral.Parent = this.tabPageGeneral;
      // Places the date, description, action, category, amount, currency, reconciled and reference
      // controls, plus a cancel button, on the General page.
      this.dateTimePicker.Parent = this.tabPageGeneral;
      this.labelDescription.Parent = this.tabPageGeneral;
      this.textBoxDescription.Parent = this.tabPageGeneral;
      this.labelAction.Parent = this.tabPageGeneral;
      this.comboBoxAction.Parent = this.tabPageGeneral;
      this.labelCategory.Parent = this.tabPageGeneral;
      this.comboBoxCategory.Parent = this.tabPageGeneral;
      this.labelAmount.Parent = this.tabPageGeneral;
      this.numericTextBoxAmount.Parent = this.tabPageGeneral;
      this.comboBoxCurrency.Parent = this.tabPageGeneral;
      this.labelReconciled.Parent = this.tabPageGeneral;
      this.checkBoxReconciled.Parent = this.tabPageGeneral;
      this.labelReference.Parent = this.tabPageGeneral;
      this.textBoxReference.Parent = this.tabPageGeneral;
      this.labelDate.Parent = this.tabPageGeneral;
      this.tabPageGeneral.Text = "General";
      // 
      // textBoxReference
      // 
      this.textBoxReference.MaxLength = 50;
      // The reference is capped at 50 characters. The description below has the same cap.
      this.textBoxReference.Text = "";
      // 
      // labelReference
      // 
      this.labelReference.Text = "Reference:";
      // 
      // labelReconciled
      // 
      this.labelReconciled.Text = "Reconciled:";
      // 
      // labelAmount
      // 
      this.labelAmount.Text = "Amount:";
      // 
      // labelCategory
      // 
      this.labelCategory.Text = "Category:";
      // 
      // labelAction
      // 
      this.labelAction.Text = "Action:";
      // 
      // textBoxDescription
      // 
      this.textBoxDescription.MaxLength = 50;
      // Like the reference, the description starts empty and holds at most 50 characters.
      this.textBoxDescription.Text = "";
      // 
      // labelDescription
      // 
      this.labelDescription.Text = "Description:";
      // 
      // labelDate
      // 
      this.labelDate.Text = "Date:";
      // 
      // tabPageRepeat
      // 
      this.cancelButtonRepeat.Parent = this.tabPageRepeat;
      // Places the repeat checkbox, interval, repeat type and stop date, plus a cancel button, on
      // the Repeat page.
      this.checkBoxRepeat.Parent = this.tabPageRepeat;
      this.labelEvery.Parent = this.tabPageRepeat;
      this.numericUpDownEvery.Parent = this.tabPageRepeat;
      this.comboBoxRepeatType.Parent = this.tabPageRepeat;
      this.labelStopAfter.Parent = this.tabPageRepeat;
      this.dateTimePickerStopAfter.Parent = this.tabPageRepeat;
      this.tabPageRepeat.Text = "Repeat";
      // 
      // tabPageSplit
      // 
      this.cancelButtonSplit.Parent = this.tabPageSplit;
      // Places the split checkbox, split list and total labels, plus a cancel button, on the Split
      // page.
      this.checkBoxSplit.Parent = this.tabPageSplit;
      this.listViewSplit.Parent = this.tabPageSplit;
      this.labelSplitTotalTitle.Parent = this.tabPageSplit;
      this.labelSplitTotalContent.Parent = this.tabPageSplit;
      this.tabPageSplit.Text = "Split";
      // 
      // labelStopAfter
      // 
      this.labelStopAfter.Text = "Stop after:";
      // 
      // comboBoxRepeatType
      // 
      this.comboBoxRepeatType.Enabled = false;
      // 
      // labelEvery
      // 
      this.labelEvery.Text = "Every:";
      // 
      // numericUpDownEvery
      // 
      this.numericUpDownEvery.Enabled = false;
      // The decimal(int[]) constructor takes low, middle and high 32-bit words plus a flags word,
      // so {999,0,0,0} is exactly 999 with scale 0.
      this.numericUpDownEvery.Maximum = new decimal(new int[] {
                                                                 999,
                                                                 0,
                                                                 0,
                                                                 0});
      // The minimum is 1, so a repeat interval can never be zero. Used together with the maximum,
      // the interval stays between 1 and 999.
      this.numericUpDownEvery.Minimum = new decimal(new int[] {
                                                                1,
                                                                0,
                                                                0,
                                                                0});
      // The interval starts at 1, the smallest allowed value, so it lies within the minimum and
      // maximum set above.
      this.numericUpDownEvery.Value = new decimal(new int[] {
                                                              1,
                                                              0,
                                                              0,
                                                              0});
      // 
      // checkBoxRepeat
      // 
      this.checkBoxRepeat.Text = "Repeat transaction";
      // Toggling repeat calls mediator.SetRepeat. Since the interval, type and stop date start
      // disabled, this is where they are turned on or off.
      this.checkBoxRepeat.CheckStateChanged += new System.EventHandler(this.checkBoxRepeat_CheckStateChanged);
      // 
      // cancelButtonGeneral
      // 
      this.cancelButtonGeneral.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // cancelButtonRepeat
      // 
      this.cancelButtonRepeat.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // cancelButtonSplit
      // 
      this.cancelButtonSplit.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // dateTimePicker
      // 
      this.dateTimePicker.Format = DateTimePickerFormat.Long;
      // 
      // dateTimePickerStopAfter
      // 
      this.dateTimePickerStopAfter.Enabled = false;
      // Gives the stop date a fixed default before the mediator initialises the form. The picker
      // starts disabled, like the other repeat controls.
      this.dateTimePickerStopAfter.Value = new System.DateTime(2050, 12, 31, 0, 0, 0, 0);
      this.dateTimePickerStopAfter.Format = DateTimePickerFormat.Long;
      // CloseUp and DropDown form a pair: opening the calendar disables the input panel and
      // closing it enables it again.
      this.dateTimePickerStopAfter.CloseUp += new System.EventHandler(this.dateTimePickerStopAfter_CloseUp);
      this.dateTimePickerStopAfter.DropDown += new System.EventHandler(this.dateTimePickerStopAfter_DropDown);
      // 
      // checkBoxSplit
      // 
      this.checkBoxSplit.Text = "Split transaction";
      // Toggling split calls mediator.Split. The split list starts disabled, so this is the point
      // where splitting is switched on or off.
      this.checkBoxSplit.CheckStateChanged += new System.EventHandler(this.checkBoxSplit_CheckStateChanged);
      // 
      // numericTextBoxAmount
      // 
      this.numericTextBoxAmount.Format = new LORVORIX.MPE.UI.AmountFormat();
      // 
      // columnHeaderSplitCategory
      // 
      this.columnHeaderSplitCategory.Text = "Category";
      // 
      // columnHeaderSplitAmount
      // 
      this.columnHeaderSplitAmount.Text = "Amount";
      // Right-aligns the amount column so that split amounts line up by their last digit.
      this.columnHeaderSplitAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // listViewSplit
      // 
      this.listViewSplit.Columns.Add(this.columnHeaderSplitCategory);
      this.listViewSplit.Columns.Add(this.columnHeaderSplitAmount);
      // The column headers cannot be clicked, so the list cannot be re-sorted by the user. Its row
      // order stays as the mediator fills it.
      this.listViewSplit.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.listViewSplit.View = System.Windows.Forms.View.Details;
      // FullRowSelect lets a tap anywhere on a row select that split before the context menu acts
      // on it.
      this.listViewSplit.ContextMenu = this.contextMenuSplit;
      this.listViewSplit.FullRowSelect = true;
      // Starts disabled, like the repeat controls. Its enabled state follows the split checkbox
      // through the mediator.
      this.listViewSplit.Enabled = false;
      // Each selection change records the selected split as current through
      // mediator.SetCurrentSplit, which the edit and delete menu items then use.
      this.listViewSplit.SelectedIndexChanged += new System.EventHandler(this.listViewSplit_SelectedIndexChanged);
      // 
      // labelSplitTotalTitle
      // 
      this.labelSplitTotalTitle.Text = "Total:";
      // 
      // labelSplitTotalContent
      // 
      this.labelSplitTotalContent.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // panelTransaction
      // 
      this.tabControlTransaction.Parent = this.panelTransaction;
      // The form holds only the panel, the panel holds the tab control, and the tab control holds
      // the pages. The panel was registered so the mediator can size it.
      this.panelTransaction.Parent = this;
      this.Menu = this.mainMenu;
      // Closing saves the transaction, Closed returns focus to the parent form, and GotFocus and
      // Activated let the mediator refresh the display.
      this.Closing += new System.ComponentModel.CancelEventHandler(this.TransactionForm_Closing);
      this.GotFocus += new System.EventHandler(this.TransactionForm_GotFocus);
      this.Closed += new System.EventHandler(this.TransactionForm_Closed);
      this.Activated += new System.EventHandler(this.TransactionForm_Activated);
    }
    /// <summary>
    /// Disposes the tab pages, tab control, panel and field controls one by one, then the input
    /// panel, and only then the base form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      this.tabPageGeneral.Dispose();
      this.tabPageSplit.Dispose();
      this.tabPageRepeat.Dispose();
      this.tabControlTransaction.Dispose();
      this.dateTimePicker.Dispose();
      this.cancelButtonGeneral.Dispose();
      this.cancelButtonRepeat.Dispose();
      this.cancelButtonSplit.Dispose();
      this.textBoxReference.Dispose();
      this.labelReference.Dispose();
      this.labelReconciled.Dispose();
      this.checkBoxReconciled.Dispose();
      this.comboBoxCurrency.Dispose();
      this.numericTextBoxAmount.Dispose();
      this.labelAmount.Dispose();
      this.comboBoxCategory.Dispose();
      this.labelCategory.Dispose();
      this.comboBoxAction.Dispose();
      this.labelAction.Dispose();
      this.textBoxDescription.Dispose();
      this.labelDescription.Dispose();
      this.labelDate.Dispose();
      this.labelStopAfter.Dispose();
      this.comboBoxRepeatType.Dispose();
      this.labelEvery.Dispose();
      this.numericUpDownEvery.Dispose();
      this.checkBoxRepeat.Dispose();
      this.checkBoxSplit.Dispose();
      this.dateTimePickerStopAfter.Dispose();
      this.listViewSplit.Dispose();
      this.labelSplitTotalTitle.Dispose();
      this.labelSplitTotalContent.Dispose();
      this.panelTransaction.Dispose();
      
      // The input panel is disposed separately because it is a component and is not part of the
      // control tree built above.
      this.inputPanel.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Forwards a new currency to the mediator, so the currency list of an open form can pick it
    /// up.
    /// </summary>
    public void NotifyInsertCurrency(Currency currency)
    {
      try
      {
        mediator.NotifyInsertCurrency(currency);
      }
      catch (Exception ex)
      {
        // This pattern is used in every handler: the three cancel buttons are hidden while
        // ErrorMessageBox.Show runs and made visible again when it returns, so they always end up
        // visible, whatever their state was before.
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Forwards a changed currency to the mediator, with the same error handling as the insert
    /// case.
    /// </summary>
    public void NotifyUpdateCurrency(Currency currency)
    {
      try
      {
        mediator.NotifyUpdateCurrency(currency);
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Passes only the id of the deleted currency. Any matching entry has to be located by the
    /// mediator.
    /// </summary>
    public void NotifyDeleteCurrency(int currencyId)
    {
      try
      {
        mediator.NotifyDeleteCurrency(currencyId);
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Forwards a newly inserted category to the mediator. A failure is shown to the user and does
    /// not propagate to the notifier.
    /// </summary>
    public void NotifyInsertCategory(Category category)
    {
      try
      {
        mediator.NotifyInsertCategory(category);
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Forwards an updated category to the mediator, with the same error handling as the insert
    /// case.
    /// </summary>
    public void NotifyUpdateCategory(Category category)
    {
      try
      {
        mediator.NotifyUpdateCategory(category);
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Like the currency case, only the deleted category's id is passed on.
    /// </summary>
    public void NotifyDeleteCategory(int categoryId)
    {
      try
      {
        mediator.NotifyDeleteCategory(categoryId);
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Forwards a newly created split to the mediator so that the split list and the total can take
    /// it in.
    /// </summary>
    public void NotifyInsertSplit(Split split)
    {
      try
      {
        mediator.NotifyInsertSplit(split);
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Forwards an edited split to the mediator.
    /// </summary>
    public void NotifyUpdateSplit(Split split)
    {
      try
      {
        mediator.NotifyUpdateSplit(split);
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Splits are deleted by position, not by id, so this index must match the order the mediator
    /// uses for its splits.
    /// </summary>
    public void NotifyDeleteSplit(int index)
    {
      try
      {
        mediator.NotifyDeleteSplit(index);
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Every close, including one started by mediator.Quit, tries to save through SaveAndQuit
    /// before the form goes away.
    /// </summary>
    private void TransactionForm_Closing(object sender, CancelEventArgs e)
    {
      try
      {
        mediator.SaveAndQuit();
      }
      catch (Exception ex)
      {
        // Cancelling the close keeps the form open with its current input after a failed save,
        // instead of closing and discarding it.
        e.Cancel = true;
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// All three cancel buttons share this handler. Any exception from Quit is swallowed, so
    /// nothing is shown to the user and the form stays as it is.
    /// </summary>
    private void buttonCancel_Click(object sender, EventArgs e)
    {
      try
      {
        mediator.Quit();
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Brings the parent form to the front after this form has closed. Exceptions are swallowed,
    /// because the form is already gone and there is no longer anywhere to report them.
    /// </summary>
    private void TransactionForm_Closed(object sender, EventArgs e)
    {
      try
      {
        mediator.BringParentFormToFront();
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Runs each time the form becomes active, for example when a Currencies or Categories form
    /// opened from Tools is closed again.
    /// </summary>
    private void TransactionForm_Activated(object sender, EventArgs e)
    {
      try
      {
        mediator.Activate();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Deletes the split the mediator has recorded as current through
    /// listViewSplit_SelectedIndexChanged.
    /// </summary>
    private void menuItemDeleteSplit_Click(object sender, EventArgs e)
    {
      try
      {
        mediator.DeleteSplit();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Edits the current split. Results come back through NotifyUpdateSplit.
    /// </summary>
    private void menuItemModifySplit_Click(object sender, EventArgs e)
    {
      try
      {
        mediator.ModifySplit();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Runs mediator.Add for the "New" menu item.
    /// </summary>
    private void menuItemAdd_Click(object sender, EventArgs e)
    {
      try
      {
        mediator.Add();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Opens currency management from the Tools menu.
    /// </summary>
    private void menuItemCurrencies_Click(object sender, EventArgs e)
    {
      try
      {
        mediator.ShowCurrencies();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Opens category management from the Tools menu.
    /// </summary>
    private void menuItemCategories_Click(object sender, EventArgs e)
    {
      try
      {
        mediator.ShowCategories();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Calls mediator.SetRepeat on each check state change, in both directions.
    /// </summary>
    private void checkBoxRepeat_CheckStateChanged(object sender, EventArgs e)
    {
      try
      {
        mediator.SetRepeat();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Showing or hiding the soft keyboard is handled exactly like the form gaining focus, so both
    /// events share mediator.GotFocus.
    /// </summary>
    private void inputPanel_EnabledChanged(object sender, EventArgs e)
    {
      try
      {
        mediator.GotFocus();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Shares mediator.GotFocus with inputPanel_EnabledChanged.
    /// </summary>
    private void TransactionForm_GotFocus(object sender, EventArgs e)
    {
      try
      {
        mediator.GotFocus();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Turns the input panel back on when the stop-date calendar closes, reversing the DropDown
    /// handler.
    /// </summary>
    private void dateTimePickerStopAfter_CloseUp(object sender, EventArgs e)
    {
      try
      {
        mediator.EnableInputPanel();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Turns the input panel off while the stop-date calendar is open. If CloseUp never arrives, it
    /// stays off until something else enables it.
    /// </summary>
    private void dateTimePickerStopAfter_DropDown(object sender, EventArgs e)
    {
      try
      {
        mediator.DisableInputPanel();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Fires for every tab change after construction; see the note on SelectedIndex.
    /// </summary>
    private void tabControlTransaction_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        mediator.SwitchTab();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Calls mediator.Split on every check state change, both on and off.
    /// </summary>
    private void checkBoxSplit_CheckStateChanged(object sender, EventArgs e)
    {
      try
      {
        mediator.Split();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Fires on every selection change, including when the selection becomes empty, and hands the
    /// new state to the mediator.
    /// </summary>
    private void listViewSplit_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        mediator.SetCurrentSplit();
      }
      catch (Exception ex)
      {
        cancelButtonGeneral.Visible = false;
        cancelButtonRepeat.Visible = false;
        cancelButtonSplit.Visible = false;
        ErrorMessageBox.Show(ex);
        cancelButtonGeneral.Visible = true;
        cancelButtonRepeat.Visible = true;
        cancelButtonSplit.Visible = true;
      }
    }

    /// <summary>
    /// Every control field below is created in InitializeComponents and handed to the mediator,
    /// which reads and writes their values. The form itself reads no input from them.
    /// </summary>
    private MainMenu mainMenu;
    private InputPanel inputPanel;
    /// <summary>
    /// The DateTimePicker, CancelButton and NumericTextBox field types are the LORVORIX.MPE.UI
    /// types built in InitializeComponents.
    /// </summary>
    private DateTimePicker dateTimePicker;
    private CancelButton cancelButtonGeneral;
    private CancelButton cancelButtonRepeat;
    private CancelButton cancelButtonSplit;

    private MenuItem menuItemTools;
    private MenuItem menuItemCurrencies;
    private MenuItem menuItemCategories;

    private System.Windows.Forms.TabPage tabPageGeneral;
    private System.Windows.Forms.TabPage tabPageRepeat;
    private System.Windows.Forms.TabPage tabPageSplit;
    private TextBox textBoxReference;
    private Label labelReference;
    private Label labelReconciled;
    private CheckBox checkBoxReconciled;
    private ComboBox comboBoxCurrency;
    private Label labelAmount;
    private ComboBox comboBoxCategory;
    private Label labelCategory;
    private ComboBox comboBoxAction;
    private Label labelAction;
    private TextBox textBoxDescription;
    private Label labelDescription;
    private Label labelDate;
    private Label labelStopAfter;
    private ComboBox comboBoxRepeatType;
    private Label labelEvery;
    private NumericUpDown numericUpDownEvery;
    private CheckBox checkBoxRepeat;
    private DateTimePicker dateTimePickerStopAfter;
    /// <summary>
    /// Sits inside panelTransaction and holds the General, Split and Repeat pages.
    /// </summary>
    private TabControl tabControlTransaction;
    private CheckBox checkBoxSplit;
    private ListView listViewSplit;
    private ColumnHeader columnHeaderSplitCategory;
    private ColumnHeader columnHeaderSplitAmount;
    private Label labelSplitTotalTitle;
    private Label labelSplitTotalContent;
    private MenuItem menuItemAdd;
    private MenuItem menuItemModifySplit;
    private MenuItem menuItemDeleteSplit;
    /// <summary>
    /// Attached to listViewSplit and not to the form, so its items only show up over the split
    /// list.
    /// </summary>
    private ContextMenu contextMenuSplit;
    private Panel panelTransaction;
    /// <summary>
    /// The only link between this form and the transaction logic. It is set once in InitMediator
    /// and used by every handler.
    /// </summary>
    private TransactionMediator mediator;
    /// <summary>
    /// Uses AmountFormat for the amount entered on the General page.
    /// </summary>
    private NumericTextBox numericTextBoxAmount;
  }
}
