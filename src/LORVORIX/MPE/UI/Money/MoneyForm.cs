/*
 * Builds the main money window of a Windows CE forms application: a tab set for accounts,
 * transactions and scheduled items, a two-level menu tree, date and search controls, and a context
 * menu shared by all three lists. It then hands those controls to a MoneyMediator, which does the
 * actual work. The form holds no logic beyond construction. Each UI event handler and each
 * profile, account, currency, transaction, category and parameter notification calls exactly one
 * mediator method. Construction must run InitializeComponents, then InitMediator, then
 * mediator.Init, then InitMenu, because the mediator needs live control references before it can
 * initialise. Every forward except the two quit handlers catches any exception and shows it
 * through ErrorMessageBox; the quit handlers discard exceptions silently.
 */
using LORVORIX.MPE.Domain;
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI.Money {
	/// <summary>
	/// Implements six observer interfaces so that changes to domain data reach this window. Each
	/// notification is passed straight to the mediator inside a try/catch, so a failure while
	/// refreshing the view shows an error box instead of propagating back to the code that raised
	/// the change.
	/// </summary>
	public class MoneyForm : System.Windows.Forms.Form, ProfileObserver, AccountObserver, CurrencyObserver, TransactionObserver, CategoryObserver, ParameterObserver {

		#region Controls definition

		/// <summary>
		/// Created in InitMediator, which runs only after every control exists. Every handler below
		/// dereferences it. An event raised before InitMediator has run would therefore throw a
		/// null reference, and the handler's catch would turn that into an error box.
		/// </summary>
		private MoneyMediator mediator;
		/// <summary>
		/// Set only by the constructor that takes a splash form, which passes this form to it; the
		/// other constructor leaves it null. That is why Dispose checks it for null before
		/// disposing it.
		/// </summary>
		private OneInstance oneInstance;

		private System.Windows.Forms.TabControl tabControlMoney;
		private System.Windows.Forms.TabPage tabPageAccounts;
		private System.Windows.Forms.ListView listViewAccount;
		/// <summary>
		/// Created disabled and then removed from the Tools menu at the end of
		/// InitializeComponents. It is still kept in this field and registered with the mediator,
		/// so it can appear again only if some code adds it back to a menu.
		/// </summary>
		private System.Windows.Forms.MenuItem menuItemQuitMPE;
		private System.Windows.Forms.MenuItem menuItemAbout;
		/// <summary>
		/// One context menu instance serves all three list views. Its handlers cannot tell which
		/// list opened it, so Modify, Delete and Reconcile leave that choice to the mediator.
		/// </summary>
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItemTools;
		private System.Windows.Forms.MenuItem menuItemContextModify;
		private System.Windows.Forms.MenuItem menuItemContextDelete;
		private System.Windows.Forms.MenuItem menuItemCategories;
		private System.Windows.Forms.MenuItem menuItemSeparator2;
		private System.Windows.Forms.MenuItem menuItemMainAdd;
		private System.Windows.Forms.MenuItem menuItemReports;
		private System.Windows.Forms.MenuItem menuItemSeparator3;
		private System.Windows.Forms.MenuItem menuItemSeparator10;
		private System.Windows.Forms.MenuItem menuItemSeparator1;
		private System.Windows.Forms.MenuItem menuItemRegistration;
		private System.Windows.Forms.MenuItem menuItemCurrencies;
		private System.Windows.Forms.MainMenu mainMenu;
		/// <summary>
		/// Toolbar strips, one per tab page. panelTransaction holds the date picker, the day
		/// navigation buttons, the account drop-down and the search controls. panelAccount holds
		/// the profile and show drop-downs, and panelScheduled holds the scheduled account
		/// drop-down.
		/// </summary>
		private System.Windows.Forms.Panel panelTransaction;
		private System.Windows.Forms.Panel panelAccount;
		private System.Windows.Forms.Panel panelScheduled;
		private DateTimePicker dateTimePickerTDate;
		private ImageButton imageButtonGotoToday;
		private ImageButton imageButtonPrevious;
		private ImageButton imageButtonNext;
		private ImageButton imageButtonQuickPrevious;
		private ImageButton imageButtonQuickNext;
		private ImageButton imageButtonFind;
		private ImageButton imageButtonFindPrevious;
		private ImageButton imageButtonFindNext;
		/// <summary>
		/// Starts hidden, like the find previous and find next buttons. Its TypeChanged event is
		/// routed to mediator.SetFindType.
		/// </summary>
		private FindToolBox findToolBox;
		/// <summary>
		/// Windows CE soft input panel. Its EnabledChanged event goes to the same mediator.GotFocus
		/// call as the form's own GotFocus event.
		/// </summary>
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.MenuItem menuItemProfiles;
		private System.Windows.Forms.ColumnHeader columnHeaderBCategory;
		private System.Windows.Forms.ColumnHeader columnHeaderBDescription;
		private System.Windows.Forms.ColumnHeader columnHeaderBReconciled;
		private System.Windows.Forms.ColumnHeader columnHeaderBAmount;
		private System.Windows.Forms.ColumnHeader columnHeaderADescription;
		private System.Windows.Forms.ColumnHeader columnHeaderAWorthBalance;
		private System.Windows.Forms.ColumnHeader columnHeaderACurrency;
		private System.Windows.Forms.MenuItem menuItemOptions;
		private System.Windows.Forms.MenuItem menuItemSeparator5;
		private System.Windows.Forms.TabPage tabPageScheduled;
		private System.Windows.Forms.ListView listViewScheduled;
		private System.Windows.Forms.ColumnHeader columnHeaderSDate;
		private System.Windows.Forms.ColumnHeader columnHeaderSDescription;
		private System.Windows.Forms.ColumnHeader columnHeaderSAmount;
		private System.Windows.Forms.MenuItem menuItemSeparator6;
		private System.Windows.Forms.MenuItem menuItemProcessScheduled;
		private System.Windows.Forms.TabPage tabPageTransactions;
		private System.Windows.Forms.ListView listViewTransaction;
		private System.Windows.Forms.MenuItem menuItemMaintenance;
		private System.Windows.Forms.MenuItem menuItemImport;
		private System.Windows.Forms.MenuItem menuItemExport;
		private System.Windows.Forms.MenuItem menuItemSeparator7;
		private System.Windows.Forms.MenuItem menuItemQuitMoney;
		private System.Windows.Forms.MenuItem menuItemSeparator4;
		private System.Windows.Forms.MenuItem menuItemResetDatabase;
		private System.Windows.Forms.MenuItem menuItemCompactDatabase;
		private System.Windows.Forms.MenuItem menuItemExtras;
		private System.Windows.Forms.MenuItem menuItemDatabase;
		private System.Windows.Forms.MenuItem menuItemRecomputeBalances;
		private System.Windows.Forms.MenuItem menuItemNetWorth;
		private System.Windows.Forms.MenuItem menuItemProfitAndLoss;
		private System.Windows.Forms.MenuItem menuItemTransactions;
		private System.Windows.Forms.MenuItem menuItemSeparator8;
		private System.Windows.Forms.MenuItem menuItemSeparator9;
		/// <summary>
		/// The large list uses 32 by 32 images and the small list 16 by 16. No images are added in
		/// this file. Both lists are attached only to listViewAccount and are also registered with
		/// the mediator.
		/// </summary>
		private System.Windows.Forms.ImageList imageListAccountLarge;
		private System.Windows.Forms.ImageList imageListAccountSmall;
		private System.Windows.Forms.MenuItem menuItemImportQif;
		private System.Windows.Forms.MenuItem menuItemExportQif;
		private DropDownMenu dropDownMenuProfile;
		private DropDownMenu dropDownMenuShow;
		private DropDownMenu dropDownMenuTAccount;
		private DropDownMenu dropDownMenuSAccount;
		private System.Windows.Forms.TextBox textBoxFind;
		private System.Windows.Forms.Label labelProfileWorthContent;
		private System.Windows.Forms.Label labelProfileWorthTitle;
		private System.Windows.Forms.Label labelReconciledContent;
		private System.Windows.Forms.Label labelReconciledTitle;
		private System.Windows.Forms.Label labelWorthContent;
		private System.Windows.Forms.Label labelWorthTitle;
		private System.Windows.Forms.MenuItem menuItemInformation;
		private System.Windows.Forms.Panel panelMoney;
		private System.Windows.Forms.Panel panelAccountsInfo;
		private System.Windows.Forms.Panel panelTransactionsInfo;
		/// <summary>
		/// Given a caption and a click handler that calls mediator.Reconcile, but
		/// InitializeComponents does not add it to contextMenu. The item and contextMenu are both
		/// registered with the mediator.
		/// </summary>
		private System.Windows.Forms.MenuItem menuItemContextReconciled;
		private System.Windows.Forms.MenuItem menuItemContextSeparator1;
		#endregion

		/// <summary>
		/// Standalone start. OneInstance is created before anything else, then the controls and
		/// mediator are built with no parent form. mediator.Init receives true and the splash form.
		/// The menu is attached last, so the menu bar is assigned only after mediator
		/// initialisation returns.
		/// </summary>
		public MoneyForm(MoneySplashForm splashForm) {
			oneInstance = new OneInstance(this);
			Init(null);
			mediator.Init(true, splashForm);
			InitMenu();
		}

		/// <summary>
		/// Start from another form. No OneInstance is created, Init registers the parent form with
		/// the mediator, and mediator.Init receives false and no splash form. When this window
		/// closes, MoneyForm_Closed asks the mediator to bring that parent to the front.
		/// </summary>
		public MoneyForm(Form parentForm) {
			Init(parentForm);
			mediator.Init(false, null);
			InitMenu();
		}

		/// <summary>
		/// Both constructors call this after mediator.Init, so the Menu property is never set while
		/// the mediator is still initialising.
		/// </summary>
		private void InitMenu() {
			this.Menu = this.mainMenu;
		}

		/// <summary>
		/// InitializeComponents must run before InitMediator. Each Register call receives the
		/// field's current value, so swapping the two steps would register nulls.
		/// PulseNotifier.Pulse is called before, between and after the two steps.
		/// </summary>
		private void Init(Form parentForm) {
			PulseNotifier.Pulse();
			InitializeComponents();
			PulseNotifier.Pulse();
			InitMediator(parentForm);
			PulseNotifier.Pulse();
		}

		/// <summary>
		/// Creates the mediator and passes it this form, the parent form, and most panels, lists,
		/// labels, buttons, drop-downs, column headers and image lists, so the mediator can read
		/// and change them directly. Submenu containers such as Tools and Reports are not
		/// registered. A control added to the form later must also be registered here before the
		/// mediator can reach it.
		/// </summary>
		private void InitMediator(Form parentForm) {
			this.mediator = new MoneyMediator();

			this.mediator.RegisterFormMoney(this);
			// Null on the standalone path. On the other path, this is the form that
			// MoneyForm_Closed asks the mediator to bring forward.
			this.mediator.RegisterParentForm(parentForm);
			this.mediator.RegisterTabControlMoney(this.tabControlMoney);
			this.mediator.RegisterListViewAccount(this.listViewAccount);
			this.mediator.RegisterListViewTransaction(this.listViewTransaction);
			// Only some menu items are registered: the New item, the context Edit, Delete and
			// Reconciled items, Registration and Quit MPE. Clicks on the others still reach the
			// mediator through their handlers.
			this.mediator.RegisterMenuItemMainAdd(this.menuItemMainAdd);
			this.mediator.RegisterMenuItemContextModify(this.menuItemContextModify);
			this.mediator.RegisterMenuItemContextDelete(this.menuItemContextDelete);
			this.mediator.RegisterMenuItemRegistration(this.menuItemRegistration);
			this.mediator.RegisterDropDownMenuTAccount(this.dropDownMenuTAccount); 
			this.mediator.RegisterLabelReconciledTitle(this.labelReconciledTitle);
			this.mediator.RegisterLabelReconciledContent(this.labelReconciledContent);
			this.mediator.RegisterLabelWorthTitle(this.labelWorthTitle);
			this.mediator.RegisterLabelWorthContent(this.labelWorthContent);
			this.mediator.RegisterDateTimePickerTDate(this.dateTimePickerTDate);
			this.mediator.RegisterInputPanel(this.inputPanel);
			this.mediator.RegisterMenuItemQuitMPE(this.menuItemQuitMPE);
			this.mediator.RegisterDropDownMenuProfile(this.dropDownMenuProfile);
			this.mediator.RegisterDropDownMenuSAccount(this.dropDownMenuSAccount); 
			this.mediator.RegisterListViewScheduled(this.listViewScheduled);
			this.mediator.RegisterImageListAccountSmall(this.imageListAccountSmall);
			this.mediator.RegisterImageListAccountLarge(this.imageListAccountLarge);
			this.mediator.RegisterDropDownMenuShow(this.dropDownMenuShow); 
			this.mediator.RegisterLabelProfileWorthTitle(this.labelProfileWorthTitle);
			this.mediator.RegisterLabelProfileWorthContent(this.labelProfileWorthContent);
			// Registered by the unqualified field name, which is the same field as
			// this.panelTransaction.
			this.mediator.RegisterPanelTransaction(panelTransaction);
			this.mediator.RegisterImageButtonFindPrevious(this.imageButtonFindPrevious);
			this.mediator.RegisterImageButtonFindNext(this.imageButtonFindNext);
			this.mediator.RegisterTextBoxFind(this.textBoxFind);
			this.mediator.RegisterFindToolBox(this.findToolBox);
			this.mediator.RegisterTabPageAccounts(tabPageAccounts);
			this.mediator.RegisterTabPageTransactions(tabPageTransactions);
			this.mediator.RegisterTabPageScheduled(tabPageScheduled);
			this.mediator.RegisterPanelAccount(panelAccount);
			this.mediator.RegisterPanelScheduled(panelScheduled);
			this.mediator.RegisterImageButtonGotoToday(imageButtonGotoToday);
			this.mediator.RegisterImageButtonPrevious(imageButtonPrevious);
			this.mediator.RegisterImageButtonNext(imageButtonNext);
			this.mediator.RegisterImageButtonQuickPrevious(imageButtonQuickPrevious);
			this.mediator.RegisterImageButtonQuickNext(imageButtonQuickNext);
			this.mediator.RegisterImageButtonFind(imageButtonFind);
			this.mediator.RegisterColumnHeaderADescription(this.columnHeaderADescription);
			this.mediator.RegisterColumnHeaderAWorthBalance(this.columnHeaderAWorthBalance);
			this.mediator.RegisterColumnHeaderACurrency(this.columnHeaderACurrency);
			this.mediator.RegisterColumnHeaderBCategory(this.columnHeaderBCategory);
			this.mediator.RegisterColumnHeaderBDescription(this.columnHeaderBDescription);
			this.mediator.RegisterColumnHeaderBReconciled(this.columnHeaderBReconciled);
			this.mediator.RegisterColumnHeaderBAmount(this.columnHeaderBAmount);
			this.mediator.RegisterColumnHeaderSDate(this.columnHeaderSDate);
			this.mediator.RegisterColumnHeaderSDescription(this.columnHeaderSDescription);
			this.mediator.RegisterColumnHeaderSAmount(this.columnHeaderSAmount);
			this.mediator.RegisterPanelMoney(this.panelMoney);
			this.mediator.RegisterPanelAccountsInfo(this.panelAccountsInfo);
			this.mediator.RegisterPanelTransactionsInfo(this.panelTransactionsInfo);
			this.mediator.RegisterMenuItemContextReconciled(this.menuItemContextReconciled);
			// The shared context menu is registered last. Its Edit, Delete and Reconciled items
			// were already registered individually above.
			this.mediator.RegisterContextMenu(this.contextMenu);
		}

		/// <summary>
		/// Creates every control first, then configures them section by section: menus, tab
		/// control, each tab page, input panel, outer panel, drop-downs, date picker, image buttons
		/// and form events. It runs before the mediator exists, so any event fired during this
		/// method reaches a handler with a null mediator. For that reason the tab control's
		/// SelectedIndex is set before its handler is attached. No sizes or positions are set in
		/// this method.
		/// </summary>
		private void InitializeComponents() {
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemMainAdd = new System.Windows.Forms.MenuItem();
			this.menuItemTools = new System.Windows.Forms.MenuItem();
			this.menuItemExtras = new System.Windows.Forms.MenuItem();
			this.menuItemDatabase = new System.Windows.Forms.MenuItem();
				// The extra indentation on lines like this marks items that become children of the
				// item above when the menu tree is assembled below.
				this.menuItemRecomputeBalances = new System.Windows.Forms.MenuItem();
			this.menuItemImport = new System.Windows.Forms.MenuItem();
				this.menuItemImportQif = new System.Windows.Forms.MenuItem();
			this.menuItemExport = new System.Windows.Forms.MenuItem();
				this.menuItemExportQif = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator6 = new System.Windows.Forms.MenuItem();
			this.menuItemProcessScheduled = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator4 = new System.Windows.Forms.MenuItem();
			this.menuItemResetDatabase = new System.Windows.Forms.MenuItem();
			this.menuItemCompactDatabase = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator7 = new System.Windows.Forms.MenuItem();
			this.menuItemMaintenance = new System.Windows.Forms.MenuItem();
				this.menuItemProfiles = new System.Windows.Forms.MenuItem();
				this.menuItemSeparator8 = new System.Windows.Forms.MenuItem();
				this.menuItemSeparator9 = new System.Windows.Forms.MenuItem();
				this.menuItemCurrencies = new System.Windows.Forms.MenuItem();
				this.menuItemCategories = new System.Windows.Forms.MenuItem();
				this.menuItemSeparator5 = new System.Windows.Forms.MenuItem();
			this.menuItemReports = new System.Windows.Forms.MenuItem();
				this.menuItemNetWorth = new System.Windows.Forms.MenuItem();
				this.menuItemProfitAndLoss = new System.Windows.Forms.MenuItem();
				this.menuItemTransactions = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator1 = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator10 = new System.Windows.Forms.MenuItem();
			this.menuItemOptions = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuItemQuitMoney = new System.Windows.Forms.MenuItem();
			this.menuItemQuitMPE = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.menuItemInformation = new System.Windows.Forms.MenuItem();
			this.menuItemRegistration = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator3 = new System.Windows.Forms.MenuItem();
			this.tabControlMoney = new System.Windows.Forms.TabControl();
			this.tabPageAccounts = new System.Windows.Forms.TabPage();
			this.labelProfileWorthContent = new System.Windows.Forms.Label();
			this.labelProfileWorthTitle = new System.Windows.Forms.Label();
			this.listViewAccount = new System.Windows.Forms.ListView();
				this.columnHeaderADescription = new System.Windows.Forms.ColumnHeader();
				this.columnHeaderAWorthBalance = new System.Windows.Forms.ColumnHeader();
				this.columnHeaderACurrency = new System.Windows.Forms.ColumnHeader();
			// The two context items created under it are added to it in the Accounts section. The
			// Reconciled item and a context separator are created at the end of this block.
			this.contextMenu = new System.Windows.Forms.ContextMenu();
				this.menuItemContextModify = new System.Windows.Forms.MenuItem();
				this.menuItemContextDelete = new System.Windows.Forms.MenuItem();
			this.imageListAccountLarge = new System.Windows.Forms.ImageList();
			this.imageListAccountSmall = new System.Windows.Forms.ImageList();
			this.tabPageTransactions = new System.Windows.Forms.TabPage();
			this.listViewTransaction = new System.Windows.Forms.ListView();
				this.columnHeaderBCategory = new System.Windows.Forms.ColumnHeader();
				this.columnHeaderBDescription = new System.Windows.Forms.ColumnHeader();
				this.columnHeaderBReconciled = new System.Windows.Forms.ColumnHeader();
				this.columnHeaderBAmount = new System.Windows.Forms.ColumnHeader();
			this.labelReconciledTitle = new System.Windows.Forms.Label();
			this.labelReconciledContent = new System.Windows.Forms.Label();
			this.labelWorthTitle = new System.Windows.Forms.Label();
			this.labelWorthContent = new System.Windows.Forms.Label();
			this.textBoxFind = new System.Windows.Forms.TextBox();
			this.tabPageScheduled = new System.Windows.Forms.TabPage();
			this.listViewScheduled = new System.Windows.Forms.ListView();
				this.columnHeaderSDate = new System.Windows.Forms.ColumnHeader();
				this.columnHeaderSDescription = new System.Windows.Forms.ColumnHeader();
				this.columnHeaderSAmount = new System.Windows.Forms.ColumnHeader();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.panelTransaction = new System.Windows.Forms.Panel();
			this.panelAccount = new System.Windows.Forms.Panel();
			this.panelScheduled = new System.Windows.Forms.Panel();
			this.dateTimePickerTDate = new LORVORIX.MPE.UI.DateTimePicker();
			this.imageButtonGotoToday = new LORVORIX.MPE.UI.ImageButton();
			this.imageButtonPrevious = new LORVORIX.MPE.UI.ImageButton();
			this.imageButtonNext = new LORVORIX.MPE.UI.ImageButton();
			this.imageButtonQuickPrevious = new LORVORIX.MPE.UI.ImageButton();
			this.imageButtonQuickNext = new LORVORIX.MPE.UI.ImageButton();
			this.imageButtonFind = new LORVORIX.MPE.UI.ImageButton();
			this.imageButtonFindPrevious = new LORVORIX.MPE.UI.ImageButton();
			this.imageButtonFindNext = new LORVORIX.MPE.UI.ImageButton();
			this.dropDownMenuProfile = new LORVORIX.MPE.UI.DropDownMenu();
			this.dropDownMenuShow = new LORVORIX.MPE.UI.DropDownMenu();
			this.dropDownMenuTAccount = new LORVORIX.MPE.UI.DropDownMenu();
			this.dropDownMenuSAccount = new LORVORIX.MPE.UI.DropDownMenu();
			this.findToolBox = new LORVORIX.MPE.UI.FindToolBox();
			this.panelMoney = new System.Windows.Forms.Panel();
			this.panelAccountsInfo = new System.Windows.Forms.Panel();
			this.panelTransactionsInfo = new System.Windows.Forms.Panel();
			this.menuItemContextReconciled = new System.Windows.Forms.MenuItem();
			this.menuItemContextSeparator1 = new System.Windows.Forms.MenuItem();
			// 
			// mainMenu and menu items
			// 
			this.mainMenu.MenuItems.Add(this.menuItemMainAdd);
			// The main menu bar has two entries, New and Tools. Everything else sits in submenus
			// under Tools.
			this.mainMenu.MenuItems.Add(this.menuItemTools);
			this.menuItemMainAdd.Text = "New";
			this.menuItemMainAdd.Click += new System.EventHandler(this.menuItemMainAdd_Click);
			// The order of these Add calls is the on-screen order in Tools: Process scheduled,
			// Maintenance, Extras, Reports, Options, About, Information, Registration, Quit and
			// Quit MPE, with separators between groups. Quit MPE is removed again at the end of
			// this method.
			this.menuItemTools.MenuItems.Add(this.menuItemProcessScheduled);
			this.menuItemTools.MenuItems.Add(this.menuItemSeparator4);
			this.menuItemTools.MenuItems.Add(this.menuItemMaintenance);
			this.menuItemTools.MenuItems.Add(this.menuItemExtras);
			this.menuItemTools.MenuItems.Add(this.menuItemReports);
			this.menuItemTools.MenuItems.Add(this.menuItemSeparator1);
			this.menuItemTools.MenuItems.Add(this.menuItemOptions);
			this.menuItemTools.MenuItems.Add(this.menuItemSeparator10);
			this.menuItemTools.MenuItems.Add(this.menuItemAbout);
			this.menuItemTools.MenuItems.Add(this.menuItemInformation);
			this.menuItemTools.MenuItems.Add(this.menuItemSeparator3);
			this.menuItemTools.MenuItems.Add(this.menuItemRegistration);
			this.menuItemTools.MenuItems.Add(this.menuItemSeparator2);
			this.menuItemTools.MenuItems.Add(this.menuItemQuitMoney);
			this.menuItemTools.MenuItems.Add(this.menuItemQuitMPE);
			this.menuItemTools.Text = "Tools";
			// The Database submenu holds Re-compute balances, then a separator, then Reset and
			// Compact. It is itself nested as the last entry of Extras.
			this.menuItemDatabase.MenuItems.Add(this.menuItemRecomputeBalances);
			this.menuItemDatabase.MenuItems.Add(this.menuItemSeparator9);
			this.menuItemDatabase.MenuItems.Add(this.menuItemResetDatabase);
			this.menuItemDatabase.MenuItems.Add(this.menuItemCompactDatabase);
			this.menuItemDatabase.Text = "Database";
			// Extras nests three levels deep. Import and Export each have a single Qif entry, and
			// Database follows a separator.
			this.menuItemExtras.MenuItems.Add(this.menuItemImport);
			this.menuItemExtras.MenuItems.Add(this.menuItemExport);
			this.menuItemExtras.MenuItems.Add(this.menuItemSeparator6);
			this.menuItemExtras.MenuItems.Add(this.menuItemDatabase);
			this.menuItemExtras.Text = "Extras";
			this.menuItemImport.MenuItems.Add(this.menuItemImportQif);
			this.menuItemImport.Text = "Import";
			this.menuItemImportQif.Text = "Qif...";
			this.menuItemImportQif.Click += new System.EventHandler(this.menuItemImportQif_Click);
			this.menuItemExport.MenuItems.Add(this.menuItemExportQif);
			this.menuItemExport.Text = "Export";
			this.menuItemExportQif.Text = "Qif...";
			this.menuItemExportQif.Click += new System.EventHandler(this.menuItemExportQif_Click);
			// In Windows Forms menus, an item whose text is a single hyphen is drawn as a
			// separator line rather than a clickable entry.
			this.menuItemSeparator6.Text = "-";
			this.menuItemProcessScheduled.Text = "Process scheduled";
			this.menuItemProcessScheduled.Click += new System.EventHandler(this.menuItemProcessScheduled_Click);
			this.menuItemSeparator4.Text = "-";
			this.menuItemSeparator10.Text = "-";
			this.menuItemResetDatabase.Text = "Reset";
			this.menuItemResetDatabase.Click += new System.EventHandler(this.menuItemResetDatabase_Click);
			this.menuItemCompactDatabase.Text = "Compact";
			this.menuItemCompactDatabase.Click += new System.EventHandler(this.menuItemCompactDatabase_Click);
			this.menuItemRecomputeBalances.Text = "Re-compute balances";
			this.menuItemRecomputeBalances.Click += new System.EventHandler(this.menuItemRecomputeBalances_Click);
			this.menuItemSeparator7.Text = "-";
			this.menuItemContextSeparator1.Text = "-";
			// Maintenance opens Profiles, then a separator, then Currencies and Categories. Each
			// item opens its window through the mediator.
			this.menuItemMaintenance.MenuItems.Add(this.menuItemProfiles);
			this.menuItemMaintenance.MenuItems.Add(this.menuItemSeparator8);
			this.menuItemMaintenance.MenuItems.Add(this.menuItemCurrencies);
			this.menuItemMaintenance.MenuItems.Add(this.menuItemCategories);
			this.menuItemMaintenance.Text = "Maintenance";
			this.menuItemProfiles.Text = "Profiles...";
			this.menuItemProfiles.Click += new System.EventHandler(this.menuItemProfiles_Click);
			this.menuItemSeparator9.Text = "-";
			this.menuItemSeparator8.Text = "-";
			this.menuItemCurrencies.Text = "Currencies...";
			this.menuItemCurrencies.Click += new System.EventHandler(this.menuItemCurrencies_Click);
			this.menuItemCategories.Text = "Categories...";
			this.menuItemCategories.Click += new System.EventHandler(this.menuItemCategories_Click);
			this.menuItemSeparator5.Text = "-";
			this.menuItemReports.MenuItems.Add(this.menuItemNetWorth);
			this.menuItemReports.MenuItems.Add(this.menuItemProfitAndLoss);
			this.menuItemReports.MenuItems.Add(this.menuItemTransactions);
			this.menuItemReports.Text = "Reports";
			this.menuItemNetWorth.Text = "Net worth...";
			this.menuItemNetWorth.Click += new System.EventHandler(this.menuItemNetWorth_Click);
			this.menuItemProfitAndLoss.Text = "Profit and loss...";
			this.menuItemProfitAndLoss.Click += new System.EventHandler(this.menuItemProfitAndLoss_Click);
			this.menuItemTransactions.Text = "Transactions...";
			this.menuItemTransactions.Click += new System.EventHandler(this.menuItemTransactions_Click);
			this.menuItemSeparator1.Text = "-";
			this.menuItemOptions.Text = "Options...";
			this.menuItemOptions.Click += new System.EventHandler(this.menuItemOptions_Click);
			this.menuItemSeparator2.Text = "-";
			this.menuItemQuitMoney.Text = "Quit";
			this.menuItemQuitMoney.Click += new System.EventHandler(this.menuItemQuitMoney_Click);
			// Disabled in addition to being removed from Tools below, so it stays inactive even if
			// it is re-added to a menu without changing Enabled.
			this.menuItemQuitMPE.Enabled = false;
			this.menuItemQuitMPE.Text = "Quit MPE";
			this.menuItemQuitMPE.Click += new System.EventHandler(this.menuItemQuitMPE_Click);
			this.menuItemAbout.Text = "About...";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			this.menuItemInformation.Text = "Information...";
			this.menuItemInformation.Click += new System.EventHandler(this.menuItemInformation_Click);
			this.menuItemRegistration.Text = "Registration...";
			this.menuItemRegistration.Click += new System.EventHandler(this.menuItemRegistration_Click);
			this.menuItemSeparator3.Text = "-";
			// 
			// TabControl
			// 
			this.tabPageAccounts.Parent = this.tabControlMoney;
			// Setting each page's Parent adds it to the tab control. The order of these three
			// assignments gives Accounts index 0, Transactions 1 and Scheduled 2.
			this.tabPageTransactions.Parent = this.tabControlMoney;
			this.tabPageScheduled.Parent = this.tabControlMoney;
			// Selected before the SelectedIndexChanged handler is attached. The initial selection
			// therefore cannot call mediator.SwitchTab while the mediator is still null.
			this.tabControlMoney.SelectedIndex = 0;
			this.tabControlMoney.SelectedIndexChanged += new System.EventHandler(this.tabControlMoney_SelectedIndexChanged);
			// 
			// AccountsTab and widgets
			// 
			this.labelProfileWorthTitle.Parent = this.panelAccountsInfo;
			// The Accounts page holds an info panel with the profile worth title and value labels,
			// the toolbar panel and the account list.
			this.labelProfileWorthContent.Parent = this.panelAccountsInfo;
			this.panelAccountsInfo.Parent = this.tabPageAccounts;
			this.panelAccount.Parent = this.tabPageAccounts;
			this.listViewAccount.Parent = this.tabPageAccounts;
			this.tabPageAccounts.Text = "Accounts";
			// All six info labels on the Accounts and Transactions pages share this blue colour.
			// Each value label is right-aligned next to its left-aligned title.
			this.labelProfileWorthContent.ForeColor = Color.FromArgb(0, 128, 255);
			this.labelProfileWorthContent.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.labelProfileWorthTitle.ForeColor = Color.FromArgb(0, 128, 255);
			this.labelProfileWorthTitle.Text = "Worth:";
			this.listViewAccount.Columns.Add(this.columnHeaderADescription);
			this.listViewAccount.Columns.Add(this.columnHeaderAWorthBalance);
			this.listViewAccount.Columns.Add(this.columnHeaderACurrency);
			// Same instance as the transaction and scheduled lists; see the contextMenu field.
			this.listViewAccount.ContextMenu = this.contextMenu;
			// Non-clickable headers mean a tap on a column header raises no column click for
			// sorting.
			this.listViewAccount.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewAccount.LargeImageList = this.imageListAccountLarge;
			this.listViewAccount.SmallImageList = this.imageListAccountSmall;
			// Details view shows the three columns. Unlike the transaction and scheduled lists,
			// FullRowSelect is not set here.
			this.listViewAccount.View = System.Windows.Forms.View.Details;
			this.listViewAccount.SelectedIndexChanged += new System.EventHandler(this.listViewAccount_SelectedIndexChanged);
			this.columnHeaderADescription.Text = "Description";
			this.columnHeaderAWorthBalance.Text = "Worth";
			this.columnHeaderAWorthBalance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderACurrency.Text = "Currency";
			this.columnHeaderACurrency.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// The menu receives Edit and Delete only.
			this.contextMenu.MenuItems.Add(this.menuItemContextModify);
			this.contextMenu.MenuItems.Add(this.menuItemContextDelete);
			this.menuItemContextModify.Text = "Edit...";
			this.menuItemContextModify.Click += new System.EventHandler(this.menuItemContextModify_Click);
			this.menuItemContextDelete.Text = "Delete";
			this.menuItemContextDelete.Click += new System.EventHandler(this.menuItemContextDelete_Click);
			// Configured with a caption and handler, but no Add call places this item in
			// contextMenu in this method.
			this.menuItemContextReconciled.Text = "Reconciled";
			this.menuItemContextReconciled.Click += new System.EventHandler(this.menuItemContextReconciled_Click);
			// These sizes must match any images the mediator adds, because an ImageList scales
			// every image to its ImageSize.
			this.imageListAccountLarge.ImageSize = new System.Drawing.Size(32, 32);
			this.imageListAccountSmall.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// TransactionsTab and widgets
			// 
			this.labelReconciledTitle.Parent = this.panelTransactionsInfo;
			// The Transactions page info panel carries two title and value label pairs, one for
			// the reconciled amount and one for worth.
			this.labelReconciledContent.Parent = this.panelTransactionsInfo;
			this.labelWorthTitle.Parent = this.panelTransactionsInfo;
			this.labelWorthContent.Parent = this.panelTransactionsInfo;
			this.panelTransactionsInfo.Parent = this.tabPageTransactions;
			this.panelTransaction.Parent = this.tabPageTransactions;
			this.listViewTransaction.Parent = this.tabPageTransactions;
			this.tabPageTransactions.Text = "Transactions";
			this.listViewTransaction.Columns.Add(this.columnHeaderBCategory);
			this.listViewTransaction.Columns.Add(this.columnHeaderBDescription);
			this.listViewTransaction.Columns.Add(this.columnHeaderBReconciled);
			this.listViewTransaction.Columns.Add(this.columnHeaderBAmount);
			this.listViewTransaction.ContextMenu = this.contextMenu;
			// Full-row selection lets a tap anywhere on a row select the transaction, not just its
			// first column.
			this.listViewTransaction.FullRowSelect = true;
			this.listViewTransaction.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewTransaction.View = System.Windows.Forms.View.Details;
			this.listViewTransaction.SelectedIndexChanged += new System.EventHandler(this.listViewTransaction_SelectedIndexChanged);
			this.columnHeaderBCategory.Text = "Category";
			this.columnHeaderBDescription.Text = "Description";
			this.columnHeaderBReconciled.Text = "Reconciled";
			this.columnHeaderBReconciled.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeaderBAmount.Text = "Amount";
			this.columnHeaderBAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.labelReconciledTitle.ForeColor = Color.FromArgb(0, 128, 255);
			this.labelReconciledTitle.Text = "Reconciled:";
			this.labelReconciledContent.ForeColor = Color.FromArgb(0, 128, 255);
			this.labelReconciledContent.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.labelWorthTitle.ForeColor = Color.FromArgb(0, 128, 255);
			this.labelWorthTitle.Text = "Worth:";
			this.labelWorthContent.ForeColor = Color.FromArgb(0, 128, 255);
			this.labelWorthContent.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// Twelve controls share this toolbar: the date picker, the search text box, the
			// account drop-down, five navigation buttons and the find box with its three buttons.
			this.panelTransaction.BackColor = System.Drawing.SystemColors.Control;
			this.dateTimePickerTDate.Parent = this.panelTransaction;
			this.textBoxFind.Parent = this.panelTransaction;
			this.dropDownMenuTAccount.Parent = this.panelTransaction;
			this.imageButtonGotoToday.Parent = this.panelTransaction;
			this.imageButtonPrevious.Parent = this.panelTransaction;
			this.imageButtonNext.Parent = this.panelTransaction;
			this.imageButtonQuickPrevious.Parent = this.panelTransaction;
			this.imageButtonQuickNext.Parent = this.panelTransaction;
			this.findToolBox.Parent = this.panelTransaction;
			this.imageButtonFind.Parent = this.panelTransaction;
			this.imageButtonFindPrevious.Parent = this.panelTransaction;
			this.imageButtonFindNext.Parent = this.panelTransaction;
			// Set to empty before the GotFocus and LostFocus handlers are attached, so this
			// assignment raises no mediator call.
			this.textBoxFind.Text = "";
			this.textBoxFind.LostFocus += new System.EventHandler(this.textBoxFind_LostFocus);
			this.textBoxFind.GotFocus += new System.EventHandler(this.textBoxFind_GotFocus);
			// 
			// ScheduledTab and widgets
			// 
			this.panelScheduled.Parent = this.tabPageScheduled;
			// The Scheduled page has only its toolbar panel and list; there is no info panel as on
			// the other two pages.
			this.listViewScheduled.Parent = this.tabPageScheduled;
			this.tabPageScheduled.Text = "Scheduled";
			this.listViewScheduled.Columns.Add(this.columnHeaderSDate);
			this.listViewScheduled.Columns.Add(this.columnHeaderSDescription);
			this.listViewScheduled.Columns.Add(this.columnHeaderSAmount);
			this.listViewScheduled.ContextMenu = this.contextMenu;
			this.listViewScheduled.FullRowSelect = true;
			this.listViewScheduled.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewScheduled.View = System.Windows.Forms.View.Details;
			this.listViewScheduled.SelectedIndexChanged += new System.EventHandler(this.listViewScheduled_SelectedIndexChanged);
			this.columnHeaderSDate.Text = "Date";
			this.columnHeaderSDescription.Text = "Description";
			this.columnHeaderSAmount.Text = "Amount";
			this.columnHeaderSAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// InputPanel
			// 
			this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
			// 
			// Panel money
			// 
			this.tabControlMoney.Parent = this.panelMoney;
			// panelMoney is the form's single direct child, and the tab control fills it as its
			// child. The form is therefore reached only through this panel.
			this.panelMoney.Parent = this;
			// 
			// DropDownMenus
			// 
			this.dropDownMenuProfile.Align = AlignStyle.Left;
			// Profile and Show are aligned left and right on the Accounts toolbar. The two Account
			// drop-downs serve the Transactions and Scheduled toolbars. Each SelectedIndexChanged
			// goes to its own mediator setter.
			this.dropDownMenuProfile.Label = "Profile";
			this.dropDownMenuProfile.SelectedIndexChanged += new System.EventHandler(this.dropDownMenuProfile_SelectedIndexChanged);
			this.dropDownMenuShow.Align = AlignStyle.Right;
			this.dropDownMenuShow.Label = "Show";
			this.dropDownMenuShow.SelectedIndexChanged += new System.EventHandler(this.dropDownMenuShow_SelectedIndexChanged);
			this.dropDownMenuTAccount.Align = AlignStyle.Left;
			this.dropDownMenuTAccount.Label = "Account";
			this.dropDownMenuTAccount.SelectedIndexChanged += new System.EventHandler(this.dropDownMenuTAccount_SelectedIndexChanged);
			this.dropDownMenuSAccount.Align = AlignStyle.Left;
			this.dropDownMenuSAccount.Label = "Account";
			this.dropDownMenuSAccount.SelectedIndexChanged += new System.EventHandler(this.dropDownMenuSAccount_SelectedIndexChanged);
			// 
			// Date
			// 
			this.dateTimePickerTDate.Mode = DateTimePickerMode.Date;
			// The picker is set to date-only mode with the short format, so ValueChanged reports
			// only day changes to mediator.SetDate.
			this.dateTimePickerTDate.Format = DateTimePickerFormat.Short;
			this.dateTimePickerTDate.ValueChanged += new System.EventHandler(this.dateTimePickerTDate_ValueChanged);
			// 
			// Button go to today
			// 
			this.imageButtonGotoToday.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.Money.Today.gif"));
			this.imageButtonGotoToday.Click += new System.EventHandler(this.buttonGoToToday_Click);
			// 
			// Button previous
			// 
			this.imageButtonPrevious.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.Money.LeftArrow.gif"));
			this.imageButtonPrevious.Click += new System.EventHandler(this.buttonPrevious_Click);
			// 
			// Button next
			// 
			this.imageButtonNext.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.Money.RightArrow.gif"));
			this.imageButtonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// Button quick previous
			// 
			this.imageButtonQuickPrevious.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.Money.QuickLeftArrow.gif"));
			this.imageButtonQuickPrevious.Click += new System.EventHandler(this.buttonQuickPrevious_Click);
			// 
			// Button quick next
			// 
			this.imageButtonQuickNext.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.Money.QuickRightArrow.gif"));
			this.imageButtonQuickNext.Click += new System.EventHandler(this.buttonQuickNext_Click);
			// 
			// Button find
			// 
			this.imageButtonFind.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.Money.Find.bmp"));
			this.imageButtonFind.Click += new System.EventHandler(this.buttonFind_Click);
			// 
			// Button find previous
			// 
			this.imageButtonFindPrevious.Visible = false;
			// Hidden at start, like find next and the find tool box. Only the find button is
			// visible initially.
			this.imageButtonFindPrevious.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.Money.FindPrevious.bmp"));
			this.imageButtonFindPrevious.Click += new System.EventHandler(this.buttonFindPrevious_Click);
			// 
			// Button find next
			// 
			this.imageButtonFindNext.Visible = false;
			this.imageButtonFindNext.Image = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.Money.FindNext.bmp"));
			this.imageButtonFindNext.Click += new System.EventHandler(this.buttonFindNext_Click);
			// 
			// FindToolBox
			// 
			this.findToolBox.Visible = false;
			this.findToolBox.TypeChanged += new System.EventHandler(this.findToolBox_TypeChanged);
			// 
			// Panel account
			// 
			this.panelAccount.BackColor = System.Drawing.SystemColors.Control;
			this.dropDownMenuProfile.Parent = this.panelAccount;
			this.dropDownMenuShow.Parent = this.panelAccount;
			// 
			// Panel scheduled
			// 
			this.panelScheduled.BackColor = System.Drawing.SystemColors.Control;
			this.dropDownMenuSAccount.Parent = this.panelScheduled;
			// 
			// MoneyForm
			// 
			this.GotFocus += new System.EventHandler(this.MoneyForm_GotFocus);
			this.Closed += new System.EventHandler(this.MoneyForm_Closed);
			this.Activated += new System.EventHandler(this.MoneyForm_Activated);
			// Removing the item after it was added to Tools keeps it out of the visible menu. Its
			// handler, its disabled state and its mediator registration all remain.
			this.menuItemTools.MenuItems.Remove(this.menuItemQuitMPE);
		}

		/// <summary>
		/// Disposes the lists, panels, custom controls, labels, tab control and input panel one by
		/// one, whatever the value of disposing, then OneInstance and finally the base form.
		/// </summary>
		protected override void Dispose(bool disposing) {
			this.listViewAccount.Dispose();
			this.listViewScheduled.Dispose();
			this.listViewTransaction.Dispose();
			this.panelTransaction.Dispose();
			this.panelAccount.Dispose();
			this.panelScheduled.Dispose();
			this.dateTimePickerTDate.Dispose();
			this.imageButtonGotoToday.Dispose();
			this.imageButtonPrevious.Dispose();
			this.imageButtonNext.Dispose();
			this.imageButtonQuickPrevious.Dispose();
			this.imageButtonQuickNext.Dispose();
			this.imageButtonFind.Dispose();
			this.imageButtonFindPrevious.Dispose();
			this.imageButtonFindNext.Dispose();
			this.dropDownMenuProfile.Dispose();
			this.dropDownMenuShow.Dispose();
			this.dropDownMenuTAccount.Dispose();
			this.dropDownMenuSAccount.Dispose();
			this.textBoxFind.Dispose();
			this.labelProfileWorthContent.Dispose();
			this.labelProfileWorthTitle.Dispose();
			this.labelReconciledContent.Dispose();
			this.labelReconciledTitle.Dispose();
			this.labelWorthContent.Dispose();
			this.labelWorthTitle.Dispose();
			this.tabControlMoney.Dispose();
			this.inputPanel.Dispose();
			this.panelMoney.Dispose();
			this.panelAccountsInfo.Dispose();
			this.panelTransactionsInfo.Dispose();
			// Null when the form was built with a parent form, because only the splash constructor
			// creates OneInstance.
			if (this.oneInstance != null) {
				this.oneInstance.Dispose();
			}
			base.Dispose(disposing);
		}

		#region ProfileObserver members

		/// <summary>
		/// Profile changes are forwarded unchanged. A failure inside the mediator is shown to the
		/// user and not rethrown to the notifier.
		/// </summary>
		public void NotifyInsertProfile(Profile profile) {
			try {
				mediator.NotifyInsertProfile(profile);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		public void NotifyUpdateProfile(Profile profile) {
			try {
				mediator.NotifyUpdateProfile(profile);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		public void NotifyDeleteProfile(int profileId) {
			try {
				mediator.NotifyDeleteProfile(profileId);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		#endregion

		#region AccountObserver members

		/// <summary>
		/// Account notifications follow the same pattern: inserts and updates pass the object,
		/// while deletes pass only the identifier.
		/// </summary>
		public void NotifyInsertAccount(Account account) {
			try {
				mediator.NotifyInsertAccount(account);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		public void NotifyUpdateAccount(Account account) {
			try {
				mediator.NotifyUpdateAccount(account);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		public void NotifyDeleteAccount(int accountId) {
			try {
				mediator.NotifyDeleteAccount(accountId);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		#endregion

		#region CurrencyObserver members

		/// <summary>
		/// Currency inserts, updates and deletes are forwarded one to one. Any exception is shown
		/// and does not reach the caller.
		/// </summary>
		public void NotifyInsertCurrency(Currency currency) {
			try {
				mediator.NotifyInsertCurrency(currency);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		public void NotifyUpdateCurrency(Currency currency) {
			try {
				mediator.NotifyUpdateCurrency(currency);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		public void NotifyDeleteCurrency(int currencyId) {
			try {
				mediator.NotifyDeleteCurrency(currencyId);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		#endregion

		#region TransactionObserver members

		/// <summary>
		/// Transaction notifications go straight to the mediator. A delete passes just the
		/// identifier, so the mediator must find the row by that value.
		/// </summary>
		public void NotifyInsertTransaction(Transaction transaction) {
			try {
				mediator.NotifyInsertTransaction(transaction);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		public void NotifyUpdateTransaction(Transaction transaction) {
			try {
				mediator.NotifyUpdateTransaction(transaction);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		public void NotifyDeleteTransaction(int transactionId) {
			try {
				mediator.NotifyDeleteTransaction(transactionId);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		#endregion
		#region CategoryObserver members

		/// <summary>
		/// Category notifications are forwarded the same way as the others.
		/// </summary>
		public void NotifyInsertCategory(Category category) {
			try {
				mediator.NotifyInsertCategory(category);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		public void NotifyUpdateCategory(Category category) {
			try {
				mediator.NotifyUpdateCategory(category);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		public void NotifyDeleteCategory(int categoryId) {
			try {
				mediator.NotifyDeleteCategory(categoryId);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		#endregion
		#region ParameterObserver members

		/// <summary>
		/// The only parameter notification is an update, passed on as the domain Param object.
		/// </summary>
		public void NotifyUpdateParameter(LORVORIX.MPE.Domain.Param parameter) {
			try {
				mediator.NotifyUpdateParameter(parameter);
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		#endregion

		/// <summary>
		/// Quit closes this window through mediator.Close. Any exception is dropped with no
		/// message, unlike almost every other handler in this form.
		/// </summary>
		private void menuItemQuitMoney_Click(object sender, System.EventArgs e) {
			try {
				mediator.Close();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Reached only if Quit MPE is put back into a menu and enabled. Its exceptions are also
		/// discarded silently.
		/// </summary>
		private void menuItemQuitMPE_Click(object sender, System.EventArgs e) {
			try {
				mediator.Quit();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// Opens currency maintenance through the mediator. Errors are shown, not rethrown.
		/// </summary>
		private void menuItemCurrencies_Click(object sender, System.EventArgs e) {
			try {
				mediator.ShowCurrencies();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void menuItemCategories_Click(object sender, System.EventArgs e) {
			try {
				mediator.ShowCategories();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Showing or hiding the soft input panel triggers the same mediator.GotFocus call as the
		/// form receiving focus, so both cases share one code path.
		/// </summary>
		private void inputPanel_EnabledChanged(object sender, System.EventArgs e) {
			try {
				mediator.GotFocus();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void MoneyForm_GotFocus(object sender, System.EventArgs e) {
			try {
				mediator.GotFocus();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Runs after the form has closed, so the mediator can raise the registered parent form.
		/// </summary>
		private void MoneyForm_Closed(object sender, System.EventArgs e) {
			try {
				mediator.BringParentFormToFront();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// The single New command is passed on without context. The mediator decides what kind of
		/// item to create.
		/// </summary>
		private void menuItemMainAdd_Click(object sender, System.EventArgs e) {
			try {
				mediator.Add();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// The three context items pass no sender information. The mediator alone determines which
		/// list and item the command applies to.
		/// </summary>
		private void menuItemContextModify_Click(object sender, System.EventArgs e) {
			try {
				mediator.Modify();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}
		
		private void menuItemContextDelete_Click(object sender, System.EventArgs e) {
			try {
				mediator.Delete();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// All three list views call the same SetCurrent on selection change, so the mediator has
		/// to work out which list changed.
		/// </summary>
		private void listViewAccount_SelectedIndexChanged(object sender, System.EventArgs e) {
			try {
				mediator.SetCurrent();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void listViewTransaction_SelectedIndexChanged(object sender, System.EventArgs e) {
			try {
				mediator.SetCurrent();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Switching tabs is not raised for the initial index 0, because that index was set before
		/// this handler was attached.
		/// </summary>
		private void tabControlMoney_SelectedIndexChanged(object sender, System.EventArgs e) {
			try {
				mediator.SwitchTab();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Every change of the transaction date is forwarded with no arguments. The mediator reads
		/// the value from its own registered picker.
		/// </summary>
		private void dateTimePickerTDate_ValueChanged(object sender, System.EventArgs e) {
			try {
				mediator.SetDate();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Today, previous day and next day each map to one mediator call. The quick buttons below
		/// map to the previous and next date that has transactions.
		/// </summary>
		private void buttonGoToToday_Click(object sender, System.EventArgs e) {
			try {
				mediator.Today();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void buttonPrevious_Click(object sender, System.EventArgs e) {
			try {
				mediator.PreviousDay();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void buttonNext_Click(object sender, System.EventArgs e) {
			try {
				mediator.NextDay();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Handles the quick previous button. mediator.PreviousDateWithTransactions is called with
		/// no arguments.
		/// </summary>
		private void buttonQuickPrevious_Click(object sender, System.EventArgs e) {
			try {
				mediator.PreviousDateWithTransactions();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void buttonQuickNext_Click(object sender, System.EventArgs e) {
			try {
				mediator.NextDateWithTransactions();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// The Transactions and Scheduled account drop-downs call separate mediator setters, one
		/// for each view.
		/// </summary>
		private void dropDownMenuTAccount_SelectedIndexChanged(object sender, System.EventArgs e) {
			try {
				mediator.SetAccountInTransactionView();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void menuItemProfiles_Click(object sender, System.EventArgs e) {
			try {
				mediator.ShowProfiles();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// The Show drop-down on the Accounts page calls SetView, and the Profile drop-down calls
		/// SetProfile.
		/// </summary>
		private void dropDownMenuShow_SelectedIndexChanged(object sender, System.EventArgs e) {
			try {
				mediator.SetView();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void dropDownMenuProfile_SelectedIndexChanged(object sender, System.EventArgs e) {
			try {
				mediator.SetProfile();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void menuItemOptions_Click(object sender, System.EventArgs e) {
			try {
				mediator.ShowOptions();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e) {
			try {
				mediator.ShowAbout();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}		

		/// <summary>
		/// Selection changes in the scheduled list use the same SetCurrent as the other two lists.
		/// </summary>
		private void listViewScheduled_SelectedIndexChanged(object sender, System.EventArgs e) {
			try {
				mediator.SetCurrent();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Processing of scheduled items is started from the Tools menu only. Its errors appear as
		/// an error box.
		/// </summary>
		private void menuItemProcessScheduled_Click(object sender, System.EventArgs e) {
			try {
				mediator.ProcessScheduled();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void dropDownMenuSAccount_SelectedIndexChanged(object sender, System.EventArgs e) {
			try {
				mediator.SetAccountInScheduledView();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void menuItemRegistration_Click(object sender, System.EventArgs e) {
			try {
				mediator.ShowRegistration();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Reset, Compact and Re-compute balances each map to one mediator method. No confirmation
		/// is asked in this form before calling them.
		/// </summary>
		private void menuItemResetDatabase_Click(object sender, System.EventArgs e) {
			try {
				mediator.ResetDatabase();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void menuItemCompactDatabase_Click(object sender, System.EventArgs e) {
			try {
				mediator.CompactDatabase();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void menuItemRecomputeBalances_Click(object sender, System.EventArgs e) {
			try {
				mediator.RecomputeBalances();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Qif import and export are the only entries of their submenus. Both forward without
		/// arguments.
		/// </summary>
		private void menuItemImportQif_Click(object sender, System.EventArgs e) {
			try {
				mediator.ImportQif();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void menuItemExportQif_Click(object sender, System.EventArgs e) {
			try {
				mediator.ExportQif();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// The three report items call ShowNetWorthReport, ShowProfitAndLossReport and
		/// ShowTransactionReport respectively.
		/// </summary>
		private void menuItemNetWorth_Click(object sender, System.EventArgs e) {
			try {
				mediator.ShowNetWorthReport();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// The find button calls ShowFind. The find previous and find next buttons, hidden at
		/// start, call FindPrevious and FindNext.
		/// </summary>
		private void buttonFind_Click(object sender, System.EventArgs e) {
			try {
				mediator.ShowFind();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void buttonFindPrevious_Click(object sender, System.EventArgs e) {
			try {
				mediator.FindPrevious();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void buttonFindNext_Click(object sender, System.EventArgs e) {
			try {
				mediator.FindNext();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Focus leaving and entering the search text box is reported separately, so the mediator
		/// can react to each.
		/// </summary>
		private void textBoxFind_LostFocus(object sender, System.EventArgs e) {
			try {
				mediator.FindLostFocus();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}
		private void textBoxFind_GotFocus(object sender, System.EventArgs e) {
			try {
				mediator.FindGotFocus();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Changing the search type in the find tool box calls SetFindType with no arguments.
		/// </summary>
		private void findToolBox_TypeChanged(object sender, System.EventArgs e) {
			try {
				mediator.SetFindType();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void menuItemProfitAndLoss_Click(object sender, System.EventArgs e) {
			try {
				mediator.ShowProfitAndLossReport();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void menuItemTransactions_Click(object sender, System.EventArgs e) {
			try {
				mediator.ShowTransactionReport();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		private void menuItemInformation_Click(object sender, System.EventArgs e) {
			try {
				mediator.ShowInformation();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Wired only to the Reconciled item, which InitializeComponents creates but does not add
		/// to the context menu.
		/// </summary>
		private void menuItemContextReconciled_Click(object sender, System.EventArgs e) {
			try {
				mediator.Reconcile();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

		/// <summary>
		/// Runs on each activation of the form, including when it returns to the front after
		/// another window.
		/// </summary>
		private void MoneyForm_Activated(object sender, System.EventArgs e) {
			try {
				mediator.Activate();
			}
			catch(Exception exc) {
				ErrorMessageBox.Show(exc);
			}
		}

	}
}
