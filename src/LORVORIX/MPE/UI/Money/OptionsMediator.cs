/*
 * Connects the controls of the options dialog to stored money parameters. The owning form hands
 * each control to a Register method and then calls Init, which lays the controls out through
 * Activate, copies the saved flags and culture codes from ParameterManager into the check boxes
 * and combo boxes, and selects a tab page. SaveAndQuit writes every control value back as a Param,
 * while Quit closes the form without saving. Activate and GotFocus size the controls to the
 * current screen and to the desktop area the input panel leaves visible, and the flags dontSave,
 * saving and dontUpdateInputPanel tie these calls together.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.Drawing;
using Microsoft.WindowsCE.Forms;

using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
    /// <summary>
    /// Mediator class for the options pages dialog
    /// </summary>
    public class OptionsMediator
    {
        /// <summary>
        /// Holds a reference to the options form
        /// </summary>
        private Form formOptions;

        /// <summary>
        /// Holds a reference to the FormProfiles form
        /// </summary>
        private Form parentForm;

        // Collection of controls which are mediated
        private CheckBox checkBoxShowAmountsInLocalCurrency;
        private CheckBox checkBoxShowAccountsAsIcons;
        private CheckBox checkBoxAllowCrossProfileTransfers;
        /// <summary>
        /// There is one close button per tab page; Activate pins both to the top-right corner of
        /// the screen as a 21 by 21 square.
        /// </summary>
        private CancelButton cancelButtonGeneral;
        private CancelButton cancelButtonQif;
        private TabControl tabControlOptions;
        private TabPage tabPageGeneral;
        private TabPage tabPageQif;
        /// <summary>
        /// Activate reads its VisibleDesktop to size the tab pages, GotFocus passes it to
        /// Screen.GetVisibleDesktop, and SaveAndQuit and Quit hide it before the dialog goes away.
        /// </summary>
        private InputPanel inputPanel;
        private CheckBox checkBoxExportAmountsInLocalCurrency;
        private Label labelImportCulture;
        /// <summary>
        /// The two culture combo boxes hold display names only; the code for a selected item is
        /// read from cultureCodes at the same index.
        /// </summary>
        private ComboBox comboBoxImportCulture;
        private Label labelExportCulture;
        private ComboBox comboBoxExportCulture;
        /// <summary>
        /// Resized together with the tab control in GotFocus, one pixel taller than the visible
        /// desktop.
        /// </summary>
        private Panel panelOptions;

        /// <summary>
        /// Flag which is set to true when the options dialog is
        /// closed from code.
        /// </summary>
        private bool dontSave = false;

        /// <summary>
        /// Flag that is set to true when the options dialog is
        /// being saved by a user action.
        /// </summary>
        private bool saving = false;

        /// <summary>
        /// Flag which is set to true when the mediatorturns off
        /// the InputPanel.
        /// </summary>
        private bool dontUpdateInputPanel = false;

        /// <summary>
        /// Holds the last known screen
        /// </summary>
        private Screen currentScreen = null;

        /// <summary>
        /// Holds the ArrayList of culture codes when 
        /// initing the culture combo boxes
        /// </summary>
        private ArrayList cultureCodes;

        #region Constructors

        /// <summary>
        /// Constructor (used by VS.NET)
        /// </summary>
        public OptionsMediator()
        {
            // Created once here; InitCultures clears and refills it on every Init, so Init may be
            // called again on the same mediator.
            cultureCodes = new ArrayList();
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Initializes the options dialog
        /// </summary>
        public void Init(int pageIndex)
        {
            // Lays out the controls before any values are loaded; Activate does nothing when the
            // screen has not changed since its last layout.
            this.Activate();

            // The finally block restores the default cursor even when a parameter is missing or
            // cannot be parsed and the exception leaves Init.
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // Keys are looked up by name; Boolean.Parse accepts the "True" and "False" text
                // that SaveAndQuit writes with bool.ToString, so saved values read back unchanged.
                ParamList paramList = ParameterManager.GetParamList();

                // These three keys are read without a null check, so each must already exist in
                // the parameter list.
                checkBoxShowAmountsInLocalCurrency.Checked = Boolean.Parse(
                    paramList.Find("MONEY_SHOW_AMOUNTS_IN_LOCAL_CURRENCY").Value);

                checkBoxShowAccountsAsIcons.Checked = Boolean.Parse(
                    paramList.Find("MONEY_SHOW_ACCOUNTS_AS_ICONS").Value);

                checkBoxAllowCrossProfileTransfers.Checked = Boolean.Parse(
                    paramList.Find("MONEY_ALLOW_CROSS_PROFILE_TRANSFERS").Value);

                // The export flag may be absent, and then the check box defaults to checked.
                Param param = paramList.Find("MONEY_EXPORT_AMOUNTS_IN_LOCAL_CURRENCY");
                if(param == null)
                {
                    checkBoxExportAmountsInLocalCurrency.Checked = true;
                }
                else
                {
                    checkBoxExportAmountsInLocalCurrency.Checked = Boolean.Parse(
                        param.Value);
                }
                // A missing culture parameter becomes an empty string, which InitCultures maps to
                // the Windows Settings entry at index 0.
                param = paramList.Find("MONEY_IMPORT_CULTURE_CODE");
                string importCode = (param == null) ? "" : param.Value;
                param = paramList.Find("MONEY_EXPORT_CULTURE_CODE");
                string exportCode = (param == null) ? "" : param.Value;
                this.InitCultures(importCode, exportCode);

                // pageIndex must be a valid index into the tab control's pages.
                tabControlOptions.SelectedIndex = pageIndex;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Used when saving and quitting
        /// </summary>
        public void SaveAndQuit()
        {
            // The body runs only once per dialog: after Quit sets dontSave, or after a successful
            // save leaves saving true, any later call does nothing.
            if(!dontSave && !saving)
            {
                // Set before any work, so a second call made while this save is in progress is
                // ignored.
                saving = true;

                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    ParameterManager.Save(new Param("MONEY_SHOW_AMOUNTS_IN_LOCAL_CURRENCY",
                        checkBoxShowAmountsInLocalCurrency.Checked.ToString()));

                    ParameterManager.Save(new Param("MONEY_SHOW_ACCOUNTS_AS_ICONS",
                        checkBoxShowAccountsAsIcons.Checked.ToString()));

                    ParameterManager.Save(new Param("MONEY_ALLOW_CROSS_PROFILE_TRANSFERS",
                        checkBoxAllowCrossProfileTransfers.Checked.ToString()));

                    ParameterManager.Save(new Param("MONEY_EXPORT_AMOUNTS_IN_LOCAL_CURRENCY",
                        checkBoxExportAmountsInLocalCurrency.Checked.ToString()));

                    // The combo box index is used directly as the index into cultureCodes, which
                    // InitCultures built in the same order as the items; index 0 stores the empty
                    // code for Windows Settings.
                    ParameterManager.Save(new Param("MONEY_IMPORT_CULTURE_CODE",
                        (string)cultureCodes[comboBoxImportCulture.SelectedIndex]));

                    ParameterManager.Save(new Param("MONEY_EXPORT_CULTURE_CODE",
                        (string)cultureCodes[comboBoxExportCulture.SelectedIndex]));

                    // dontUpdateInputPanel is raised around the change so that GotFocus, which
                    // checks it, skips resizing while the mediator itself hides the panel.
                    if(inputPanel.Enabled)
                    {
                        dontUpdateInputPanel = true;
                        inputPanel.Enabled = false;
                        dontUpdateInputPanel = false;
                    }
                }
                catch(Exception e)
                {
                    // Clearing the flag lets the user correct the cause and save again; the
                    // exception is then passed on to the caller.
                    saving = false;

                    throw e;
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Quits the options page
        /// </summary>
        public void Quit()
        {
            // Set first, so any later SaveAndQuit, such as one run while the form closes, writes
            // nothing.
            dontSave = true;

            if(inputPanel.Enabled)
            {
                dontUpdateInputPanel = true;
                inputPanel.Enabled = false;
                dontUpdateInputPanel = false;
            }

            formOptions.Close();
        }

        /// <summary>
        /// Brings the parent form to the front (needed so that the
        /// parent form will be kept in sync during scrolling)
        /// </summary>
        public void BringParentFormToFront()
        {
            parentForm.BringToFront();
        }

        /// <summary>
        /// Handled Activated event
        /// </summary>
        public void Activate()
        {
            // Layout is recomputed only when Screen.Current differs from the screen stored at the
            // end of the last layout. With a screen 240 wide, both cancel buttons land at x=216,
            // which leaves 3 pixels at the right edge.
            Screen screen = Screen.Current;
            if(currentScreen == null || !currentScreen.Equals(screen))
            {
                Rectangle rectangleVisibleDesktop = inputPanel.VisibleDesktop;

                cancelButtonGeneral.Bounds = new Rectangle(screen.Bounds.Width - 24, 0,
                    21, 21);

                // Tab pages are inset 4 pixels and lose 8 pixels of width, so a visible desktop
                // 240 wide gives pages 232 wide.
                tabPageGeneral.Bounds = new Rectangle(4, 4,
                    rectangleVisibleDesktop.Width - 8, rectangleVisibleDesktop.Height);

                tabPageQif.Bounds = new Rectangle(4, 4,
                    rectangleVisibleDesktop.Width - 8, rectangleVisibleDesktop.Height);

                // The first check box on each page is 32 pixels narrower than the others, which
                // leaves room at the right for the cancel button at screen width minus 24.
                checkBoxShowAmountsInLocalCurrency.Bounds = new Rectangle(4, 2, rectangleVisibleDesktop.Width - 32, 20);
                checkBoxShowAccountsAsIcons.Bounds = new Rectangle(4, 24, rectangleVisibleDesktop.Width - 8, 20);
                checkBoxAllowCrossProfileTransfers.Bounds = new Rectangle(4, 46, rectangleVisibleDesktop.Width - 8, 20);

                cancelButtonQif.Bounds = new Rectangle(screen.Bounds.Width - 24, 0,
                    21, 21);

                checkBoxExportAmountsInLocalCurrency.Bounds = new Rectangle(4, 2, rectangleVisibleDesktop.Width - 32, 20);
                labelImportCulture.Bounds = new Rectangle(4, 26, 100, 16);
                // The combo boxes start just after the 100-pixel labels, at x=104; a width of
                // W-108 leaves a 4-pixel right margin, for example 132 pixels on a desktop 240
                // wide.
                comboBoxImportCulture.Bounds = new Rectangle(104, 24, rectangleVisibleDesktop.Width - 108, 20);
                labelExportCulture.Bounds = new Rectangle(4, 48, 100, 16);
                comboBoxExportCulture.Bounds = new Rectangle(104, 46, rectangleVisibleDesktop.Width - 108, 20);

                // Stored last, so if a step above throws, the old screen is kept and the next
                // Activate retries the layout.
                currentScreen = screen;
            }
        }

        /// <summary>
        /// Handles the GotFocus event
        /// </summary>
        public void GotFocus()
        {
            // Skipped while the mediator is switching the input panel itself.
            if(!dontUpdateInputPanel)
            {
                Screen screen = Screen.Current;
                Rectangle r = screen.GetVisibleDesktop(inputPanel);

                // The tab control has the screen offset added to its height while the panel does
                // not; with a visible height of 268 and an offset of 10, the tab control is 279
                // pixels tall and the panel 269.
                int offset = screen.Offset;
                tabControlOptions.Bounds = new Rectangle(0, 0, r.Width, r.Height + 1 + offset);
                panelOptions.Bounds = new Rectangle(0, 0, r.Width, r.Height + 1);
            }
        }
        #endregion Public methods


        #region Registration methods

        #region RegisterFormOptions
        /// <summary>
        /// Registers the options form
        /// </summary>
        /// <param name="formOptions"> the options form </param>
        public void RegisterFormOptions(Form formOptions)
        {
            this.formOptions = formOptions;
        }
        #endregion RegisterFormOptions

        #region RegisterParentForm
        /// <summary>
        /// Registers the parent form
        /// </summary>
        /// <param name="parentForm"> the parent form </param>
        public void RegisterParentForm(Form parentForm)
        {
            this.parentForm = parentForm;
        }
        #endregion RegisterParentForm

        #region RegisterCheckBoxShowAmountsInLocalCurrency
        public void RegisterCheckBoxShowAmountsInLocalCurrency(CheckBox checkBoxShowAmountsInLocalCurrency)
        {
            this.checkBoxShowAmountsInLocalCurrency = checkBoxShowAmountsInLocalCurrency;
        }
        #endregion RegisterCheckBoxShowAmountsInLocalCurrency

        #region RegisterCheckBoxShowAccountsAsIcons
        public void RegisterCheckBoxShowAccountsAsIcons(CheckBox checkBoxShowAccountsAsIcons)
        {
            this.checkBoxShowAccountsAsIcons = checkBoxShowAccountsAsIcons;
        }
        #endregion RegisterCheckBoxShowAccountsAsIcons

        #region RegisterCheckBoxAllowCrossProfileTransfers
        public void RegisterCheckBoxAllowCrossProfileTransfers(CheckBox checkBoxAllowCrossProfileTransfers)
        {
            this.checkBoxAllowCrossProfileTransfers = checkBoxAllowCrossProfileTransfers;
        }
        #endregion RegisterCheckBoxAllowCrossProfileTransfers

        #region RegisterCancelButtonGeneral
        public void RegisterCancelButtonGeneral(CancelButton cancelButtonGeneral)
        {
            this.cancelButtonGeneral = cancelButtonGeneral;
        }
        #endregion RegisterCancelButtonGeneral

        #region RegisterCancelButtonQif
        public void RegisterCancelButtonQif(CancelButton cancelButtonQif)
        {
            this.cancelButtonQif = cancelButtonQif;
        }
        #endregion RegisterCancelButtonQif

        #region RegisterTabControlOptions
        public void RegisterTabControlOptions(TabControl tabControlOptions)
        {
            this.tabControlOptions = tabControlOptions;
        }
        #endregion RegisterTabControlOptions

        #region RegisterTabPageGeneral
        public void RegisterTabPageGeneral(TabPage tabPageGeneral)
        {
            this.tabPageGeneral = tabPageGeneral;
        }
        #endregion RegisterTabPageGeneral

        #region RegisterTabPageQif
        public void RegisterTabPageQif(TabPage tabPageQif)
        {
            this.tabPageQif = tabPageQif;
        }
        #endregion RegisterTabPageQif

        #region RegisterInputPanel
        public void RegisterInputPanel(InputPanel inputPanel)
        {
            this.inputPanel = inputPanel;
        }
        #endregion RegisterInputPanel

        #region RegisterCheckBoxExportAmountsInLocalCurrency
        public void RegisterCheckBoxExportAmountsInLocalCurrency(CheckBox checkBoxExportAmountsInLocalCurrency)
        {
            this.checkBoxExportAmountsInLocalCurrency = checkBoxExportAmountsInLocalCurrency;
        }
        #endregion RegisterCheckBoxExportAmountsInLocalCurrency

        #region RegisterLabelImportCulture
        public void RegisterLabelImportCulture(Label labelImportCulture)
        {
            this.labelImportCulture = labelImportCulture;
        }
        #endregion RegisterLabelImportCulture

        #region RegisterComboBoxImportCulture
        public void RegisterComboBoxImportCulture(ComboBox comboBoxImportCulture)
        {
            this.comboBoxImportCulture = comboBoxImportCulture;
        }
        #endregion RegisterComboBoxImportCulture

        #region RegisterLabelExportCulture
        public void RegisterLabelExportCulture(Label labelExportCulture)
        {
            this.labelExportCulture = labelExportCulture;
        }
        #endregion RegisterLabelExportCulture

        #region RegisterComboBoxExportCulture
        public void RegisterComboBoxExportCulture(ComboBox comboBoxExportCulture)
        {
            this.comboBoxExportCulture = comboBoxExportCulture;
        }
        #endregion RegisterComboBoxExportCulture

        #region RegisterPanelOptions
        public void RegisterPanelOptions(Panel panelOptions)
        {
            this.panelOptions = panelOptions;
        }
        #endregion RegisterPanelOptions

        #endregion Registration methods

        #region Private methods

        #region InitCultures
        /// <summary>
        /// Rebuilds both culture combo boxes and cultureCodes in step, so index i in either combo
        /// box names the code at cultureCodes[i]. Entry 0 is Windows Settings with an empty code. A
        /// null or blank saved code selects it, and so does a code that no row matches, because
        /// both indexes start at 0. For rows (A,"x") and (B,"y") with importCode "y", cultureCodes
        /// becomes ["","x","y"] and the import box selects index 2.
        /// </summary>
        private void InitCultures(string importCode, string exportCode)
        {
            int ix = -1;
            int ixImportCode = 0;
            int ixExportCode = 0;

            comboBoxImportCulture.Items.Clear();
            comboBoxExportCulture.Items.Clear();
            // All three lists are cleared together, so a repeated Init does not append a second
            // copy of the entries or break their alignment.
            cultureCodes.Clear();

            comboBoxImportCulture.Items.Add("Windows Settings");
            comboBoxExportCulture.Items.Add("Windows Settings");

            ix = cultureCodes.Add("");

            if(importCode == null || importCode.Trim().Length == 0)
                ixImportCode = ix;
            if(exportCode == null || exportCode.Trim().Length == 0)
                ixExportCode = ix;

            DataSet dataSetCultureSelectorList = CultureMapper.LoadSelectorList();
            // Rows come from the first table of the selector DataSet, and each row needs a Name
            // column and a string Code column.
            for(int i=0;i<dataSetCultureSelectorList.Tables[0].Rows.Count;++i)
            {
                DataRow dr = dataSetCultureSelectorList.Tables[0].Rows[i];
                comboBoxImportCulture.Items.Add(dr["Name"]);
                comboBoxExportCulture.Items.Add(dr["Name"]);
                string code = (string)dr["Code"];
                ix = cultureCodes.Add(code);
                // Matching is exact and case-sensitive; if two rows share a code, the later row
                // wins.
                if(code == importCode)
                    ixImportCode = ix;
                if(code == exportCode)
                    ixExportCode = ix;
            }

            if(cultureCodes.Count > 0)
            {
                comboBoxImportCulture.SelectedIndex = ixImportCode;
                comboBoxExportCulture.SelectedIndex = ixExportCode;
            }
        }
        #endregion InitCultures

        #endregion Private methods
    }
}
