using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;

using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
	/// <summary>
	/// Form that adds or edits one profile. The ProfileMediator does the work.
	/// </summary>
	public class ProfileForm : System.Windows.Forms.Form
	{
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.MainMenu mainMenu;
		private InputPanel inputPanel;
		private CancelButton cancelButton;
		private System.Windows.Forms.Panel panelProfile;

		private ProfileMediator mediator;

		#region Constructors

        #region ProfileForm()
        /// <summary>
        /// Constructor used when adding a new profile
        /// </summary>
        /// <param name="parentForm"> the FormProfiles form </param>
		public ProfileForm(Form parentForm)
		{
            // Controls must exist before InitMediator registers them.
            InitializeComponents();
            InitMediator(parentForm);

            // Initializes for a new profile
            mediator.Init();
        }
		#endregion ProfileForm()
			
		#region ProfileForm(profileId)
        /// <summary>
        /// Constructor used to edit an existing profile
		/// </summary>
        /// <param name="parentForm"> the FormProfiles form </param>
		/// <param name="profileId"> the ProfileId </param>
		public ProfileForm(Form parentForm, int profileId)
		{
            // Same order as the new-profile constructor; only the Init overload differs.
            InitializeComponents();
            InitMediator(parentForm);
			
			// Initializes for editing an existing profile
			mediator.Init(profileId);
		}
		#endregion ProfileForm(profileId)

		#region InitMediator(parentForm)
        /// <summary>
        /// Creates a new mediator on every call, so calling it again drops all earlier
        /// registrations.
        /// </summary>
        public void InitMediator(Form parentForm)
        {
            // Init mediator and register all components with it
            mediator = new ProfileMediator();
            mediator.RegisterFormProfile(this);
            mediator.RegisterParentForm(parentForm);
            mediator.RegisterTextBoxName(textBoxName);
            mediator.RegisterInputPanel(inputPanel);
            mediator.RegisterCancelButton(cancelButton);
            mediator.RegisterLabelName(labelName);
            mediator.RegisterPanelProfile(panelProfile);
        }
		#endregion InitMediator(parentForm)

        #region InitializeComponents()
        private void InitializeComponents()
        {
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelName = new System.Windows.Forms.Label();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.cancelButton = new CancelButton();
            this.panelProfile = new System.Windows.Forms.Panel();
            // Profile names are limited to 50 characters at input.
            this.textBoxName.MaxLength = 50;
            this.textBoxName.Text = "";
            this.labelName.Text = "Name:";
            // The cancel button has its own handler. Closing through it goes to Quit rather than
            // SaveAndQuit only if the mediator does so.
            this.cancelButton.Click += new System.EventHandler(this.buttonCancel_Click);
            this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
            this.cancelButton.Parent = this.panelProfile;
            this.labelName.Parent = this.panelProfile;
            this.textBoxName.Parent = this.panelProfile;
            // The panel holds every control, and the form holds only the panel.
            this.panelProfile.Parent = this;
            this.Menu = this.mainMenu;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ProfileForm_Closing);
            this.Closed += new System.EventHandler(this.ProfileForm_Closed);
            this.Activated += new System.EventHandler(this.ProfileForm_Activated);
            this.GotFocus += new System.EventHandler(this.ProfileForm_GotFocus);
        }
        #endregion InitializeComponents()

		#endregion Constructors

        #region Dispose(bool disposing)
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child controls are disposed before the base form.
            this.textBoxName.Dispose();
            this.labelName.Dispose();
            this.cancelButton.Dispose();
            this.panelProfile.Dispose();
            this.inputPanel.Dispose();

            base.Dispose(disposing);
        }
		#endregion Dispose(bool disposing)

		#region Control Event Handlers

        #region ProfileForm_Activated(object sender, EventArgs e)
        //***********************************************************************
		/// <summary>
		/// Handles the Activated event
		/// </summary>
		/// <param name="sender"> who fired the event </param>
		/// <param name="e"> the event </param>
		//***********************************************************************
        private void ProfileForm_Activated(object sender, System.EventArgs e)
        {
            // Activation errors are shown with the cancel button hidden, then restored.
            try
            {
				mediator.Activate();
            }
            catch(Exception ex)
            {
                cancelButton.Visible = false;
                ErrorMessageBox.Show(ex);
                cancelButton.Visible = true;
            }
        }
        #endregion ProfileForm_Activated(object sender, EventArgs e)

		#region ProfileForm_Closing(object sender, CancelEventArgs e)
        //***********************************************************************
		/// <summary>
		/// Handles the Closing event
		/// </summary>
		/// <param name="sender"> who fired the event </param>
		/// <param name="e"> the event </param>
		//***********************************************************************
        private void ProfileForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saving happens on every close. If it throws, the close is cancelled, so an invalid
            // name keeps the form open.
            try
            {
                mediator.SaveAndQuit();
            }
            catch(Exception ex)
            {
                e.Cancel = true;
                // The cancel button is hidden only while the error box is open.
                cancelButton.Visible = false;
                ErrorMessageBox.Show(ex);
                cancelButton.Visible = true;
            }
        }
        #endregion ProfileForm_Closing(object sender, CancelEventArgs e)

		#region buttonCancel_Click(object sender, EventArgs e)
        //***********************************************************************
		/// <summary>
		/// Handles the Click event for ButtonCancel
		/// </summary>
		/// <param name="sender"> who fired the event </param>
		/// <param name="e"> the event </param>
		//***********************************************************************
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            // Errors from Quit are ignored, so cancel never shows an error box.
            try
            {
                mediator.Quit();
            }
            catch(Exception)
            {
            }
        }
		#endregion buttonCancel_Click(object sender, EventArgs e)

		#region ProfileForm_Closed(object sender, EventArgs e)
        //***********************************************************************
		/// <summary>
		/// Handles the Closed event
		/// </summary>
		/// <param name="sender"> who sent the event </param>
		/// <param name="e"> the event </param>
		//***********************************************************************
        private void ProfileForm_Closed(object sender, System.EventArgs e)
        {
            // Runs after the form is gone, so failing to raise the parent is ignored.
            try
            {
                mediator.BringParentFormToFront();
            }
            catch(Exception)
            {
            }
        }
		#endregion ProfileForm_Closed(object sender, EventArgs e)

        #region ProfileForm_GotFocus(object sender, EventArgs e)
        /// <summary>
        /// Handles the GotFocus event
        /// </summary>
        /// <param name="sender"> who sent the event </param>
        /// <param name="e"> the event </param>
        private void ProfileForm_GotFocus(object sender, System.EventArgs e)
        {
            // Errors are shown, and the cancel button is restored afterwards.
            try
            {
                mediator.GotFocus();
            }
            catch(Exception ex)
            {
                cancelButton.Visible = false;
                ErrorMessageBox.Show(ex);
                cancelButton.Visible = true;
            }
        }
        #endregion ProfileForm_GotFocus(object sender, EventArgs e)

        #region inputPanel_EnabledChanged(object sender, EventArgs e)
        /// <summary>
        /// Handles the EnabledChanged event
        /// </summary>
        /// <param name="sender"> who sent the event </param>
        /// <param name="e"> the event </param>
        private void inputPanel_EnabledChanged(object sender, System.EventArgs e)
        {
            // Showing or hiding the input panel is treated like a focus change.
            try
            {
                mediator.GotFocus();
            }
            catch(Exception ex)
            {
                cancelButton.Visible = false;
                ErrorMessageBox.Show(ex);
                cancelButton.Visible = true;
            }
        }
        #endregion inputPanel_EnabledChanged(object sender, EventArgs e)
    
        #endregion Control Event Handlers
    }
}
