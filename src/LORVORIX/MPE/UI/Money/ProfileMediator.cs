using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
	/// <summary>
	/// Mediator class for the profile dialog
	/// </summary>
	public class ProfileMediator
	{
		/// <summary>
		/// Holds a reference to FormProfile form.
		/// </summary>
		private Form formProfile;

		/// <summary>
		/// Holds a reference to the FormProfiles form
		/// </summary>
		private Form parentForm;

        // Collection of controls which are mediated
        private TextBox textBoxName;
        private InputPanel inputPanel;
        private CancelButton cancelButton;
        private Label labelName;
        private Panel panelProfile;

		/// <summary>
		/// Flag which is set to true when the profile dialog is
		/// closed from code.
		/// </summary>
		private bool dontSave = false;

		/// <summary>
		/// Flag that is set to true when the profile dialog is
		/// being saved by a user action.
		/// </summary>
		private bool saving = false;

		/// <summary>
		/// -1 indicates a new profile
		/// </summary>
		private int profileId;

		/// <summary>
		/// Flag which is set to true when the mediator turns off
		/// the InputPanel.
		/// </summary>
		private bool dontUpdateInputPanel = false;

        /// <summary>
        /// Holds the last known screen
        /// </summary>
        private Screen currentScreen = null;

        #region Constructors

        /// <summary>
        /// Constructor (used by VS.NET)
        /// </summary>
		public ProfileMediator()
		{
		}

		#endregion Constructors

		#region Public methods

		#region Init
		/// <summary>
		/// Initializes the profile dialog for a new profile
		/// </summary>
		public void Init()
		{
            // Lay out the controls before focusing so the text box has its screen-sized bounds.
            this.Activate();

			// -1 marks a new profile, so SaveAndQuit will insert rather than update.
			profileId = -1;

			textBoxName.Focus();

			// The input panel is raised for typing the name. The flag keeps GotFocus from resizing
			// while it is toggled.
			dontUpdateInputPanel = true;
			inputPanel.Enabled = true;
			dontUpdateInputPanel = false;
		}


		/// <summary>
		/// Initializes the profile dialog for an existing profile
		/// </summary>
		public void Init(int profileId)
		{
            this.Activate();

			// The id is stored only after Load returns, so a failed load leaves the previous id.
			Profile profile = ProfileMapper.Load(profileId);
			this.profileId = profileId;

			textBoxName.Text = profile.Name;

			textBoxName.Focus();

			dontUpdateInputPanel = true;
			inputPanel.Enabled = true;
			dontUpdateInputPanel = false;
		}
		#endregion Init

		#region SaveAndQuit
		/// <summary>
		/// Used when saving and quitting
		/// </summary>
		public void SaveAndQuit()
		{
			// After Quit or a successful save, further calls do nothing. A failed save clears
			// saving so the user can retry.
			if(!dontSave && !saving)
			{
				saving = true;

				/***** Validate *****/
				try
				{
					// A whitespace-only name is rejected, but the name is stored exactly as typed,
					// without trimming.
					if(textBoxName.Text.Trim().Length == 0)
						throw new InvalidNameException();

					/***** Create Domain Object and Save it *****/
					Profile profileToSave = new Profile();
					profileToSave.Id = profileId;
					profileToSave.Name = textBoxName.Text;

					if(profileId == -1)
					{
						// Observers are notified only after the mapper call returns. A failed
						// insert or update sends no notification.
						ProfileMapper.Insert(profileToSave);

						ProfileNotifier.Insert(profileToSave);
					}
					else
					{
						ProfileMapper.Update(profileToSave);

						ProfileNotifier.Update(profileToSave);
					}

					if(inputPanel.Enabled)
					{
						dontUpdateInputPanel = true;
						inputPanel.Enabled = false;
						dontUpdateInputPanel = false;
					}
				}
				catch(Exception e)
				{
                    this.saving = false;

					throw e;
				}
			}
		}
		#endregion

		#region Quit
		/// <summary>
		/// Quits the profile page
		/// </summary>
		public void Quit()
		{
			// Set before Close so a save triggered by closing is skipped.
			dontSave = true;

			if(inputPanel.Enabled)
			{
				dontUpdateInputPanel = true;
				inputPanel.Enabled = false;
				dontUpdateInputPanel = false;
			}

			formProfile.Close();
		}
		#endregion

		#region BringParentFormToFront
		/// <summary>
		/// Brings the parent form to the front (needed so that the
		/// parent form will be kept in sync during scrolling)
        /// </summary>
        public void BringParentFormToFront()
        {
            parentForm.BringToFront();
        }
        #endregion BringParentFormToFront
        
        #region Activate
        /// <summary>
        /// Handled Activated event
		/// </summary>
        public void Activate()
        {
            Screen screen = Screen.Current;
            if(currentScreen == null || !currentScreen.Equals(screen))
            {
                // The text box spans x = 74 to width − 28, leaving room for the 21 px cancel
                // button at width − 24. Its left edge matches the end of the 70 px label at x = 4.
                textBoxName.Bounds = new System.Drawing.Rectangle(74, 2,
                    screen.Bounds.Width - 102, 20);
                labelName.Bounds = new System.Drawing.Rectangle(4, 4, 70, 16);

                cancelButton.Bounds = new System.Drawing.Rectangle(screen.Bounds.Width - 24, 0,
                    21, 21);

                currentScreen = screen;
            }
        }
        #endregion Activate

        #region GotFocus
        /// <summary>
        /// Handles the GotFocus event
        /// </summary>
        public void GotFocus()
        {
            if(!dontUpdateInputPanel)
            {
                System.Drawing.Rectangle r = Screen.Current.GetVisibleDesktop(inputPanel);

                panelProfile.Bounds = new System.Drawing.Rectangle(0, 0,
                                r.Width, r.Height + 1);
            }
        }
        #endregion GotFocus
        
        #endregion Public methods


        #region Registration methods

        #region RegisterFormProfile
        /// <summary>
		/// Registers the profile form
		/// </summary>
		/// <param name="formProfile"> the profile form </param>
		public void RegisterFormProfile(Form formProfile)
		{
			this.formProfile = formProfile;
		}
		#endregion RegisterFormProfile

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

		#region RegisterTextBoxName
		public void RegisterTextBoxName(TextBox textBoxName)
		{
			this.textBoxName = textBoxName;
		}
		#endregion RegisterTextBoxName

		#region RegisterInputPanel
		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}
		#endregion RegisterInputPanel

		#region RegisterCancelButton
		public void RegisterCancelButton(CancelButton cancelButton)
		{
			this.cancelButton = cancelButton;
		}
		#endregion RegisterCancelButton

		#region RegisterLabelName
		public void RegisterLabelName(Label labelName)
		{
			this.labelName = labelName;
		}
		#endregion RegisterLabelName

		#region RegisterPanelProfile
		public void RegisterPanelProfile(Panel panelProfile)
		{
			this.panelProfile = panelProfile;
		}
		#endregion RegisterPanelProfile

		#endregion Registration methods

	}
}
