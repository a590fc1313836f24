/*
 * Runs an add-or-edit account dialog on behalf of its form. The form passes in every control
 * through the Register methods, then calls InitAdd or InitModify; these lay the controls out for
 * the current screen, fill the fields and the currency list, show the input panel where it fits
 * and subscribe the form to currency changes. SaveAndQuit checks the input, builds an Account from
 * the fields, inserts or updates it through AccountMapper and then announces it through
 * AccountNotifier. Quit abandons the edit and closes the form. Currency changes made elsewhere
 * arrive through the Notify methods and rebuild the selector.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Reflection;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;

namespace LORVORIX.MPE.UI.Money
{
    /// <summary>
    /// All Register calls must come before InitAdd or InitModify, because Activate, InitCurrencies
    /// and InitCommon use the registered controls and InitCommon casts the registered account form
    /// to CurrencyObserver.
    /// </summary>
    public class AccountMediator
    {
        private Form formAccount;
        private Form parentForm;
        private TabControl tabControlAccount;
        /// <summary>
        /// Set by Quit and never cleared, so once the edit is abandoned any later SaveAndQuit call
        /// returns without saving.
        /// </summary>
        private bool dontSave = false;
        /// <summary>
        /// Set when SaveAndQuit starts and cleared only when it fails. After a successful save
        /// further calls do nothing, while a failed save can be retried.
        /// </summary>
        private bool saving = false;
        /// <summary>
        /// Raised around each programmatic disable of the input panel, so GotFocus, if it is called
        /// meanwhile, leaves the layout alone.
        /// </summary>
        private bool dontUpdateInputPanel = false;
        private TextBox textBoxName;
        private InputPanel inputPanel;
        /// <summary>
        /// -1 marks a new account, and SaveAndQuit uses it to choose Insert over Update.
        /// </summary>
        private int accountId;
        private int profileId;
        private ComboBox comboBoxCurrency;
        private NumericTextBox numericTextBoxOpeningBalance;
        private TextBox textBoxNameOfCredit;
        private TextBox textBoxNameOfDebit;
        private TextBox textBoxAccountNumber;
        private TextBox textBoxContactFirstName;
        private TextBox textBoxContactLastName;
        private TextBox textBoxContactPhone;
        private Label labelCurrencyCode;
        private TextBox textBoxContactEmailAddress;
        private IconButton iconButton;
        /// <summary>
        /// Id of the chosen icon, kept in step with the button image by SetIcon(int) and copied
        /// into the saved account.
        /// </summary>
        private int iconId;
        /// <summary>
        /// currencyIds and currencyCodes run parallel to the combo box items: index i in each
        /// describes the same currency, which SaveAndQuit, SetCurrencyCode and the Notify methods
        /// rely on.
        /// </summary>
        private ArrayList currencyIds;
        private ArrayList currencyCodes;
        private TabPage tabPageGeneral;
        private TabPage tabPageContact;
        private Label labelName;
        private Label labelCurrency;
        private Label labelNameOfCredit;
        private Label labelNameOfDebit;
        private Label labelOpeningBalance;
        private Label labelAccountNumber;
        private Label labelContactEmailAddress;
        private Label labelContactPhone;
        private Label labelContactLastName;
        private Label labelContactFirstName;
        private Label labelIcon;
        private CancelButton cancelButtonGeneral;
        private CancelButton cancelButtonContact;
        private Panel panelAccount;
        private CurrencyNotifier currencyNotifier;
        /// <summary>
        /// Screen the layout was last computed for. It is null until the first Activate, and the
        /// input panel checks read it, so Activate must run before them.
        /// </summary>
        private Screen currentScreen;

        public AccountMediator()
        {
            currencyIds = new ArrayList();
            currencyCodes = new ArrayList();
        }

        public void InitAdd( int profileId )
        {
            // Activate comes first so that currentScreen is set before InitCommon tests it.
            Activate();
            // The InitCurrencies(-1) call below then preselects the row flagged IsLocal.
            this.accountId = -1;
            this.profileId = profileId;
            SetIcon( 1 );

            // currencies
            InitCurrencies( -1 );

            InitCommon();
        }

        public void InitModify( int accountId )
        {
            Activate();
            // accountId and profileId are taken from the loaded record, so SaveAndQuit writes back
            // to the same account and profile.
            Account account = AccountMapper.Load( accountId );

            this.accountId = account.Id;
            this.profileId = account.ProfileId;

            // general
            textBoxName.Text = account.Name;
            SetIcon( account.IconId );
            numericTextBoxOpeningBalance.DoubleValue = account.OpeningBalance;
            // Passing the stored currency id makes InitCurrencies preselect that currency, or the
            // first row if the id is no longer listed.
            InitCurrencies( account.CurrencyId );
            textBoxNameOfDebit.Text = account.NameOfDebit;
            textBoxNameOfCredit.Text = account.NameOfCredit;
            textBoxAccountNumber.Text = account.AccountNumber;

            // contact
            textBoxContactFirstName.Text = account.ContactPerson.FirstName;
            textBoxContactLastName.Text = account.ContactPerson.LastName;
            textBoxContactPhone.Text = account.ContactPerson.PhoneNumber;
            textBoxContactEmailAddress.Text = account.ContactPerson.EmailAddress;

            InitCommon();
        }

        /// <summary>
        /// Recomputes control bounds only when the current screen differs from the one last laid
        /// out, compared with Equals, so repeated activations on the same screen do nothing.
        /// Positions are fixed pixels in 22-pixel rows, from y 2 for the name to y 134 for the
        /// icon, and only the widths follow the visible desktop.
        /// </summary>
        public void Activate()
        {
            Screen screen = Screen.Current;
            if ( currentScreen == null || ( !currentScreen.Equals( screen ) ) )
            {
                Rectangle visibleDesktop = inputPanel.VisibleDesktop;

                // tabPageGeneral
                this.tabPageGeneral.Bounds = new Rectangle( 4, 4, visibleDesktop.Width - 8, visibleDesktop.Height );
                this.tabPageContact.Bounds = new Rectangle( 4, 4, visibleDesktop.Width - 8, visibleDesktop.Height );

                this.labelName.Bounds = new Rectangle( 4, 4, 90, 16 );
                // The name and first-name boxes are 24 pixels narrower than the other full-width
                // fields. They end at Width-28, which clears the 21-pixel cancel button placed at
                // Width-24 on the same top row. With a 240-pixel desktop the name box is 118 wide
                // and the currency box 142.
                this.textBoxName.Bounds = new Rectangle( 94, 2, visibleDesktop.Width - 122, 20 );
                this.labelCurrency.Bounds = new Rectangle( 4, 26, 90, 16 );
                this.comboBoxCurrency.Bounds = new Rectangle( 94, 24,
                    visibleDesktop.Width - 98, 21 );
                // The code label sits just right of the 86-pixel opening balance box (94 + 86 =
                // 180, label at 182).
                this.labelCurrencyCode.Bounds = new Rectangle( 182, 48, 24, 16 );
                this.labelNameOfCredit.Bounds = new Rectangle( 4, 92, 90, 16 );
                this.textBoxNameOfDebit.Bounds = new Rectangle( 94, 68,
                    visibleDesktop.Width - 98, 20 );
                this.textBoxNameOfCredit.Bounds = new Rectangle( 94, 90,
                    visibleDesktop.Width - 98, 20 );
                this.labelNameOfDebit.Bounds = new Rectangle( 4, 70, 90, 16 );
                this.labelOpeningBalance.Bounds = new Rectangle( 4, 48, 90, 16 );
                this.numericTextBoxOpeningBalance.Bounds = new Rectangle( 94, 46, 86, 20 );
                this.labelAccountNumber.Bounds = new Rectangle( 4, 114, 90, 16 );
                this.textBoxAccountNumber.Bounds = new Rectangle( 94, 112,
                    visibleDesktop.Width - 98, 20 );

                // tabPageContact
                this.labelContactEmailAddress.Bounds = new Rectangle( 4, 70, 70, 16 );
                this.textBoxContactEmailAddress.Bounds =
                    new Rectangle( 94, 68, visibleDesktop.Width - 98, 20 );
                this.labelContactPhone.Bounds = new Rectangle( 4, 48, 70, 16 );
                this.textBoxContactPhone.Bounds = new Rectangle( 94, 46,
                    visibleDesktop.Width - 98, 20 );
                this.labelContactLastName.Bounds = new Rectangle( 4, 26, 70, 16 );
                this.textBoxContactLastName.Bounds = new Rectangle( 94, 24,
                    visibleDesktop.Width - 98, 20 );
                this.labelContactFirstName.Bounds = new Rectangle( 4, 4, 70, 16 );
                this.textBoxContactFirstName.Bounds = new Rectangle( 94, 2,
                        visibleDesktop.Width - 122, 20 );

                // general
                this.labelIcon.Bounds = new Rectangle( 4, 136, 70, 16 );
                this.iconButton.Bounds = new Rectangle( 94, 134, 34, 34 );

                // cancelButtonGeneral
                this.cancelButtonGeneral.Bounds = new Rectangle(
                    visibleDesktop.Width - 24, 0, 21, 21 );
                this.cancelButtonContact.Bounds = new Rectangle(
                    visibleDesktop.Width - 24, 0, 21, 21 );

                // Recorded last, so that a change of screen, and only that, triggers the next
                // relayout.
                this.currentScreen = screen;
            }
        }

        /// <summary>
        /// Sizes the tab control and panel to the area the input panel leaves visible. Both get one
        /// extra pixel of height, and the tab control also gets screen.Offset on top. The resize is
        /// skipped while dontUpdateInputPanel is raised.
        /// </summary>
        public void GotFocus()
        {
            if ( !dontUpdateInputPanel )
            {
                Screen screen = Screen.Current;
                Rectangle visibleDesktop = screen.GetVisibleDesktop( inputPanel );
                int offset = screen.Offset;

                this.tabControlAccount.Bounds = new Rectangle( 0, 0, visibleDesktop.Width,
                    visibleDesktop.Height + 1 + offset );
                this.panelAccount.Bounds = new Rectangle( 0, 0, visibleDesktop.Width,
                    visibleDesktop.Height + 1 );
            }
        }

        /// <summary>
        /// Validation failures and storage errors are thrown to the caller after saving is cleared,
        /// so the user can correct the fields and try again. The form itself is not closed here.
        /// </summary>
        public void SaveAndQuit()
        {
            if ( !dontSave && !saving )
            {
                saving = true;
                try
                {
                    // A name of only spaces counts as empty, but the untrimmed text is what gets
                    // stored.
                    if ( textBoxName.Text.Trim().Length == 0 )
                    {
                        throw new InvalidNameException();
                    }

                    // Without any currency there is no selected index to map to an id.
                    if ( comboBoxCurrency.Items.Count == 0 )
                    {
                        throw new NoCurrencyException();
                    }

                    Account account = new Account();
                    account.Id = accountId;
                    account.ProfileId = profileId;
                    account.Name = textBoxName.Text;
                    account.IconId = iconId;
                    account.OpeningBalance = numericTextBoxOpeningBalance.DoubleValue;
                    // The selected combo index picks the matching id from the parallel currencyIds
                    // list.
                    account.CurrencyId = (int)currencyIds[comboBoxCurrency.SelectedIndex];
                    account.NameOfDebit = textBoxNameOfDebit.Text;
                    account.NameOfCredit = textBoxNameOfCredit.Text;
                    account.AccountNumber = textBoxAccountNumber.Text;
                    account.ContactPerson.FirstName = textBoxContactFirstName.Text;
                    account.ContactPerson.LastName = textBoxContactLastName.Text;
                    account.ContactPerson.PhoneNumber = textBoxContactPhone.Text;
                    account.ContactPerson.EmailAddress = textBoxContactEmailAddress.Text;

                    // Insert is used for a new account and Update otherwise. Observers are told
                    // only after the mapper call returns, so a storage failure notifies no one.
                    if ( accountId == -1 )
                    {
                        AccountMapper.Insert( account );
                        AccountNotifier.Insert( account );
                    }
                    else
                    {
                        AccountMapper.Update( account );
                        AccountNotifier.Update( account );
                    }

                    // dontUpdateInputPanel is raised while the panel is disabled, so the resulting
                    // focus handling does not resize the finished dialog.
                    if ( inputPanel.Enabled )
                    {
                        this.dontUpdateInputPanel = true;
                        inputPanel.Enabled = false;
                        this.dontUpdateInputPanel = false;
                    }
                    // Unregisters the form that InitCommon subscribed, so it receives no further
                    // currency notices.
                    this.currencyNotifier.Unregister( (CurrencyObserver) formAccount );
                }
                catch ( Exception e )
                {
                    saving = false;
                    throw e;
                }
            }
        }

        /// <summary>
        /// Abandons the edit: dontSave blocks any later save, the input panel is hidden without a
        /// relayout, and the form stops listening to currency changes before it closes.
        /// </summary>
        public void Quit()
        {
            this.dontSave = true;
            if ( inputPanel.Enabled )
            {
                this.dontUpdateInputPanel = true;
                inputPanel.Enabled = false;
                this.dontUpdateInputPanel = false;
            }
            this.currencyNotifier.Unregister( (CurrencyObserver) formAccount );
            formAccount.Close();
        }

        /// <summary>
        /// Shows the code of the selected currency, relying on currencyCodes matching the combo
        /// order.
        /// </summary>
        public void SetCurrencyCode()
        {
            this.labelCurrencyCode.Text =
                (string)this.currencyCodes[comboBoxCurrency.SelectedIndex];
        }

        /// <summary>
        /// Lets the user pick an icon in a modal IconsForm. The input panel is hidden during the
        /// dialog and shown again afterwards, except on a small screen in landscape or square
        /// shape, where it is left untouched. A result of -1 keeps the current icon.
        /// </summary>
        public void SetIcon()
        {
            if ( ( ( currentScreen.Size ) != ScreenSize.Small )
                || ( ( ( currentScreen.Orientation ) != ScreenOrientation.Landscape )
                && !( currentScreen.IsSquare ) ) )
            {
                inputPanel.Enabled = false;
            }

            IconsForm iconsForm = new IconsForm( formAccount );
            FormManager.ShowDialogForm( formAccount, iconsForm );

            if ( iconsForm.IconId != -1 )
            {
                SetIcon( iconsForm.IconId );
            }

            if ( ( ( currentScreen.Size ) != ScreenSize.Small )
                || ( ( ( currentScreen.Orientation ) != ScreenOrientation.Landscape )
                && !( currentScreen.IsSquare ) ) )
            {
                inputPanel.Enabled = true;
            }
        }

        /// <summary>
        /// Opens the currency list modally and handles the input panel the same way as SetIcon().
        /// </summary>
        public void ShowCurrencies()
        {
            if ( ( ( currentScreen.Size ) != ScreenSize.Small )
                || ( ( ( currentScreen.Orientation ) != ScreenOrientation.Landscape )
                && !(currentScreen.IsSquare) ) )
            {
                inputPanel.Enabled = false;
            }

            CurrenciesForm currenciesForm = new CurrenciesForm( formAccount );
            FormManager.ShowDialogForm( formAccount, currenciesForm );

            if ( ( ( currentScreen.Size ) != ScreenSize.Small )
                || ( ( ( currentScreen.Orientation ) != ScreenOrientation.Landscape )
                && !( currentScreen.IsSquare ) ) )
            {
                inputPanel.Enabled = true;
            }
        }

        /// <summary>
        /// Rebuilds the selector so the new currency appears, keeping the current selection by id.
        /// When the list is empty, -1 is passed so that the local currency gets chosen.
        /// </summary>
        public void NotifyInsertCurrency( Currency currency )
        {
            if ( comboBoxCurrency.Items.Count == 0 )
            {
                InitCurrencies( -1 );
            }
            else
            {
                InitCurrencies( (int)currencyIds[comboBoxCurrency.SelectedIndex] );
            }
        }

        /// <summary>
        /// Rebuilds the list to show changed names and codes, restoring the selected currency by id
        /// rather than by position.
        /// </summary>
        public void NotifyUpdateCurrency( Currency currency )
        {
            InitCurrencies( (int)currencyIds[comboBoxCurrency.SelectedIndex] );
        }

        /// <summary>
        /// Removes the deleted currency at the same index from all three lists to keep them
        /// aligned, then selects the first remaining entry even if the deleted one was not
        /// selected. An unknown id changes nothing. If no currency remains, SaveAndQuit refuses
        /// with NoCurrencyException.
        /// </summary>
        public void NotifyDeleteCurrency( int currencyId )
        {
            for ( int index = 0; index < currencyIds.Count; index++ )
            {
                if ( (int)currencyIds[index] == currencyId )
                {
                    currencyIds.RemoveAt( index );
                    currencyCodes.RemoveAt( index );
                    comboBoxCurrency.Items.RemoveAt( index );

                    if ( comboBoxCurrency.Items.Count > 0 )
                    {
                        comboBoxCurrency.SelectedIndex = 0;
                    }

                    break;
                }
            }
        }

        public void BringParentFormToFront()
        {
            parentForm.BringToFront();
        }

        /// <summary>
        /// The form registered here must also be a CurrencyObserver, because InitCommon,
        /// SaveAndQuit and Quit cast it to that type.
        /// </summary>
        public void RegisterFormAccount( Form formAccount )
        {
            this.formAccount = formAccount;
        }

        public void RegisterParentForm( Form parentForm )
        {
            this.parentForm = parentForm;
        }

        public void RegisterTabControlAccount( TabControl tabControlAccount )
        {
            this.tabControlAccount = tabControlAccount;
        }

        public void RegisterTextBoxName( TextBox textBoxName )
        {
            this.textBoxName = textBoxName;
        }

        public void RegisterInputPanel( InputPanel inputPanel )
        {
            this.inputPanel = inputPanel;
        }

        public void RegisterComboBoxCurrency( ComboBox comboBoxCurrency )
        {
            this.comboBoxCurrency = comboBoxCurrency;
        }

        public void RegisterNumericTextBoxOpeningBalance(NumericTextBox numericTextBoxOpeningBalance)
        {
            this.numericTextBoxOpeningBalance = numericTextBoxOpeningBalance;
        }

        public void RegisterTextBoxNameOfCredit(TextBox textBoxNameOfCredit)
        {
            this.textBoxNameOfCredit = textBoxNameOfCredit;
        }

        public void RegisterTextBoxNameOfDebit(TextBox textBoxNameOfDebit)
        {
            this.textBoxNameOfDebit = textBoxNameOfDebit;
        }

        public void RegisterTextBoxAccountNumber(TextBox textBoxAccountNumber)
        {
            this.textBoxAccountNumber = textBoxAccountNumber;
        }

        public void RegisterTextBoxContactFirstName(TextBox textBoxContactFirstName)
        {
            this.textBoxContactFirstName = textBoxContactFirstName;
        }

        public void RegisterTextBoxContactLastName(TextBox textBoxContactLastName)
        {
            this.textBoxContactLastName = textBoxContactLastName;
        }

        public void RegisterTextBoxContactPhone(TextBox textBoxContactPhone)
        {
            this.textBoxContactPhone = textBoxContactPhone;
        }

        public void RegisterLabelCurrencyCode(Label labelCurrencyCode)
        {
            this.labelCurrencyCode = labelCurrencyCode;
        }

        public void RegisterTextBoxContactEmailAddress(TextBox textBoxContactEmailAddress)
        {
            this.textBoxContactEmailAddress = textBoxContactEmailAddress;
        }

        public void RegisterIconButton(IconButton iconButton)
        {
            this.iconButton = iconButton;
        }

        public void RegisterTabPageGeneral( TabPage tabPageGeneral )
        {
            this.tabPageGeneral = tabPageGeneral;
        }

        public void RegisterTabPageContact( TabPage tabPageContact )
        {
            this.tabPageContact = tabPageContact;
        }

        public void RegisterLabelName( Label labelName )
        {
            this.labelName = labelName;
        }

        public void RegisterLabelCurrency( Label labelCurrency )
        {
            this.labelCurrency = labelCurrency;
        }

        public void RegisterLabelNameOfCredit(Label labelNameOfCredit)
        {
            this.labelNameOfCredit = labelNameOfCredit;
        }

        public void RegisterLabelNameOfDebit(Label labelNameOfDebit)
        {
            this.labelNameOfDebit = labelNameOfDebit;
        }

        public void RegisterLabelOpeningBalance(Label labelOpeningBalance)
        {
            this.labelOpeningBalance = labelOpeningBalance;
        }

        public void RegisterLabelAccountNumber(Label labelAccountNumber)
        {
            this.labelAccountNumber = labelAccountNumber;
        }

        public void RegisterLabelContactEmailAddress(Label labelContactEmailAddress)
        {
            this.labelContactEmailAddress = labelContactEmailAddress;
        }

        public void RegisterLabelContactPhone(Label labelContactPhone)
        {
            this.labelContactPhone = labelContactPhone;
        }

        public void RegisterLabelContactLastName(Label labelContactLastName)
        {
            this.labelContactLastName = labelContactLastName;
        }

        public void RegisterLabelContactFirstName(Label labelContactFirstName)
        {
            this.labelContactFirstName = labelContactFirstName;
        }

        public void RegisterLabelIcon( Label labelIcon )
        {
            this.labelIcon = labelIcon;
        }

        public void RegisterCancelButtonGeneral( CancelButton cancelButtonGeneral )
        {
            this.cancelButtonGeneral = cancelButtonGeneral;
        }

        public void RegisterCancelButtonContact( CancelButton cancelButtonContact )
        {
            this.cancelButtonContact = cancelButtonContact;
        }

        public void RegisterPanelAccount( Panel panelAccount )
        {
            this.panelAccount = panelAccount;
        }

        /// <summary>
        /// Records the id and loads the icon from the embedded bitmap named after it; for example,
        /// id 1 reads LORVORIX.MPE.UI.Money.Icons.1.bmp.
        /// </summary>
        private void SetIcon( int iconId )
        {
            this.iconId = iconId;
            iconButton.Icon = new Bitmap( Assembly.GetExecutingAssembly().
                GetManifestResourceStream( "LORVORIX.MPE.UI.Money.Icons." + iconId + ".bmp" ) );
        }

        /// <summary>
        /// Refills the selector from the first table of CurrencyMapper's list. The row whose Id
        /// equals currencyId is selected; with -1 the row flagged IsLocal is selected; with no
        /// match the first row is. ArrayList.Add returns the new index, which becomes
        /// selectedIndex. Example: rows with ids 3, 7 (local) and 9 give index 1 for -1, 2 for 9
        /// and 0 for 5. If several rows match, the last one wins.
        /// </summary>
        private void InitCurrencies( int currencyId )
        {
            comboBoxCurrency.Items.Clear();
            currencyIds.Clear();
            currencyCodes.Clear();
            int selectedIndex = 0;
            System.Data.DataSet dataSet = CurrencyMapper.LoadSelectorList();

            for ( int index = 0; index < dataSet.Tables[0].Rows.Count; index++ )
            {
                System.Data.DataRow dataRow = dataSet.Tables[0].Rows[index];
                comboBoxCurrency.Items.Add( dataRow[ "Name" ] );

                int id = (int)dataRow[ "Id" ];
                if ( ( id == currencyId ) || ( ( (bool) dataRow[ "IsLocal" ] )
                    && ( currencyId == -1 ) ) )
                {
                    selectedIndex = currencyIds.Add( id );
                }
                else
                {
                    currencyIds.Add( id );
                }

                currencyCodes.Add( (string) dataRow[ "Code" ] );
            }

            // Setting SelectedIndex on an empty combo box would throw, so an empty currency table
            // leaves nothing selected.
            if ( comboBoxCurrency.Items.Count > 0 )
            {
                comboBoxCurrency.SelectedIndex = selectedIndex;
            }
        }

        /// <summary>
        /// Final setup shared by add and modify. It focuses the name box and shows the input panel
        /// unless the screen is small and landscape or square. It then subscribes the form to a
        /// fresh CurrencyNotifier, which SaveAndQuit or Quit later unregisters from.
        /// </summary>
        private void InitCommon()
        {
            textBoxName.Focus();

            // input panel
            if ( !inputPanel.Enabled )
            {
                if ( ( ( currentScreen.Size ) != ScreenSize.Small )
                    || ( ( ( currentScreen.Orientation ) != ScreenOrientation.Landscape )
                    && !( currentScreen.IsSquare ) ) )
                {
                    inputPanel.Enabled = true;
                }
            }

            this.currencyNotifier = new CurrencyNotifier();
            this.currencyNotifier.Register( (CurrencyObserver) this.formAccount );
        }
    }
}
