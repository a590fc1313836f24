/*
 * Shows the profile list in a one-column list view and implements ProfileObserver, so profile
 * inserts, updates and deletes announced through ProfileNotifier reach it. The constructor builds
 * the controls, registers each one with a ProfilesMediator and then calls Init, so layout, loading
 * and editing are handled by the mediator. Every menu, list, input panel and form event, and every
 * observer call, is forwarded to the mediator inside a try block. Failures are shown with
 * ErrorMessageBox, except on Closed, where they are dropped.
 */
using System;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;

using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
	/// <summary>
	/// Class that represents the Profiles form, which shows
	/// the list of profiles.
	/// </summary>
	public class ProfilesForm : System.Windows.Forms.Form, ProfileObserver
	{
        private System.Windows.Forms.MainMenu mainMenu;
		private InputPanel inputPanel;
		private System.Windows.Forms.ContextMenu contextMenu;
		/// <summary>
		/// The only main menu item; its Click handler forwards to mediator.AddProfile.
		/// </summary>
		private System.Windows.Forms.MenuItem menuItemMainAddProfile;
		/// <summary>
		/// The Edit and Delete items live in the list view's context menu and forward to
		/// ModifyProfile and DeleteProfile on the mediator.
		/// </summary>
		private System.Windows.Forms.MenuItem menuItemContextModifyProfile;
		private System.Windows.Forms.MenuItem menuItemContextDeleteProfile;
		private System.Windows.Forms.ListView listViewProfile;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.Panel panelProfiles;
		/// <summary>
		/// Receives every event this form handles; it is created in the constructor after the
		/// controls exist.
		/// </summary>
		private ProfilesMediator mediator;

		#region Constructors
        #region ProfilesForm()
        /// <summary>
        /// Default constructor
		/// </summary>
		public ProfilesForm(Form parentForm)
		{
            // The controls must be created first, because each Register call below stores a
            // reference to the control it is given.
            InitializeComponents();

			mediator = new ProfilesMediator();
            mediator.RegisterFormProfiles(this);
			mediator.RegisterParentForm(parentForm);
			mediator.RegisterInputPanel(inputPanel);
			mediator.RegisterListViewProfile(listViewProfile);
			mediator.RegisterMenuItemContextModifyProfile(menuItemContextModifyProfile);
			mediator.RegisterMenuItemContextDeleteProfile(menuItemContextDeleteProfile);
            mediator.RegisterColumnHeaderName(columnHeaderName);
			mediator.RegisterPanelProfiles(panelProfiles);
			
			// Called only after every control is registered, since the mediator works through the
			// references it stored.
			mediator.Init();
		}
		#endregion ProfilesForm()

        #region InitializeComponents()
        private void InitializeComponents()
        {
            this.listViewProfile = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemContextModifyProfile = new System.Windows.Forms.MenuItem();
            this.menuItemContextDeleteProfile = new System.Windows.Forms.MenuItem();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemMainAddProfile = new System.Windows.Forms.MenuItem();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.panelProfiles = new System.Windows.Forms.Panel();
            // A single column in Details view with its header hidden shows the profiles as a plain
            // list of names, and FullRowSelect makes a tap anywhere on a row select it.
            this.listViewProfile.Columns.Add(this.columnHeaderName);
            this.listViewProfile.ContextMenu = this.contextMenu;
            this.listViewProfile.FullRowSelect = true;
            this.listViewProfile.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewProfile.View = System.Windows.Forms.View.Details;
            this.listViewProfile.SelectedIndexChanged += new System.EventHandler(this.listViewProfile_SelectedIndexChanged);
            this.columnHeaderName.Text = "Name";
            this.contextMenu.MenuItems.Add(this.menuItemContextModifyProfile);
            this.contextMenu.MenuItems.Add(this.menuItemContextDeleteProfile);
            this.menuItemContextModifyProfile.Text = "Edit...";
            this.menuItemContextModifyProfile.Click += new System.EventHandler(this.menuItemContextModifyProfile_Click);
            this.menuItemContextDeleteProfile.Text = "Delete";
            this.menuItemContextDeleteProfile.Click += new System.EventHandler(this.menuItemContextDeleteProfile_Click);
            this.mainMenu.MenuItems.Add(this.menuItemMainAddProfile);
            this.menuItemMainAddProfile.Text = "New";
            this.menuItemMainAddProfile.Click += new System.EventHandler(this.menuItemMainAddProfile_Click);
            // EnabledChanged and GotFocus both lead to mediator.GotFocus, so the layout is
            // refreshed when the input panel is shown or hidden as well as when the form gains
            // focus.
            this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
            // Parenting the list view to the panel and the panel to the form builds the control
            // tree in code, with no designer file.
            this.listViewProfile.Parent = this.panelProfiles;
            this.panelProfiles.Parent = this;
            this.Menu = this.mainMenu;
            this.GotFocus += new System.EventHandler(this.ProfilesForm_GotFocus);
            this.Closed += new System.EventHandler(this.ProfilesForm_Closed);
            this.Activated += new System.EventHandler(this.ProfilesForm_Activated);
        }
        #endregion InitializeComponents()
    
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose( bool disposing )
        {
            // The list view, panel and input panel are disposed explicitly before the base call;
            // InputPanel is a component rather than a control, so it is not part of the form's
            // control tree.
            this.listViewProfile.Dispose();
            this.panelProfiles.Dispose();
            this.inputPanel.Dispose();

            base.Dispose(disposing);
        }
		#endregion Constructors

		#region ProfileObserver members
        #region NotifyInsertProfile(Profile profile)
		/// <summary>
		/// Implements the ProfileObserver interface
		/// </summary>
		/// <param name="profile">the inserted profile</param>
		public void NotifyInsertProfile(Profile profile)
		{
			// Errors are caught here rather than passed back, because ProfileNotifier calls its
			// observers in a loop. An exception would stop the remaining observers and reach
			// ProfileMediator.SaveAndQuit, which would then treat the already stored profile as a
			// failed save.
			try
			{
				mediator.NotifyInsertProfile(profile);
			}
			catch(Exception e)
			{
				ErrorMessageBox.Show(e);
			}
		}
        #endregion NotifyInsertProfile(Profile profile)

		#region NotifyUpdateProfile(Profile profile)
		/// <summary>
		/// Implements the ProfileObserver interface
		/// </summary>
		/// <param name="profile">the updated profile</param>
		public void NotifyUpdateProfile(Profile profile)
		{
			try
			{
				// Gets the same handling as inserts: a failed list update is reported here and
				// does not break ProfileNotifier's loop over observers.
				mediator.NotifyUpdateProfile(profile);
			}
			catch(Exception e)
			{
				ErrorMessageBox.Show(e);
			}
		}
		#endregion NotifyUpdateProfile(Profile profile)

		#region NotifyDeleteProfile(int profileId)
		/// <summary>
		/// Implements the ProfileObserver interface
		/// </summary>
		/// <param name="profileId">the deleted profileId</param>
		public void NotifyDeleteProfile(int profileId)
		{
			// Receives only the id, because ProfileNotifier.Delete passes just the deleted
			// profile's id and not a Profile object.
			try
			{
				mediator.NotifyDeleteProfile(profileId);
			}
			catch(Exception e)
			{
				ErrorMessageBox.Show(e);
			}
		}
		#endregion NotifyDeleteProfile(int profileId)
		#endregion ProfileObserver members

		#region Control event handlers
        #region menuItemMainAddProfile_Click(object sender, EventArgs e)
        //***********************************************************************
		/// <summary>
		/// Handles the Click event
		/// </summary>
		/// <param name="sender">who fired the event</param>
		/// <param name="e">the event</param>
		//***********************************************************************
        private void menuItemMainAddProfile_Click(object sender, System.EventArgs e)
        {
			try
			{
				// Errors from adding, editing or deleting are shown to the user, and the form
				// stays open.
				mediator.AddProfile();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
        }
        #endregion menuItemAddProfile_Click(object sender, EventArgs e)

        #region menuItemModifyProfile_Click(object sender, EventArgs e)
        //***********************************************************************
		/// <summary>
		/// Handles the Click event
		/// </summary>
		/// <param name="sender">who fired the event</param>
		/// <param name="e">the event</param>
		//***********************************************************************
        private void menuItemContextModifyProfile_Click(object sender, System.EventArgs e)
        {
			try
			{
				mediator.ModifyProfile();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
        }
        #endregion menuItemModifyProfile_Click(object sender, EventArgs e)

        #region menuItemDeleteProfile_Click(object sender, EventArgs e)
        //***********************************************************************
		/// <summary>
		/// Handles the Click event
		/// </summary>
		/// <param name="sender">who fired the event</param>
		/// <param name="e">the event</param>
		//***********************************************************************
        private void menuItemContextDeleteProfile_Click(object sender, System.EventArgs e)
        {
			try
			{
				mediator.DeleteProfile();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
        }
        #endregion menuItemDeleteProfile_Click(object sender, EventArgs e)

        #region listViewProfile_SelectedIndexChanged(object sender, EventArgs e)
        //***********************************************************************
		/// <summary>
		/// Handles the SelectedIndexChanged event
		/// </summary>
		/// <param name="sender">who fired the event</param>
		/// <param name="e">the event</param>
		//***********************************************************************
        private void listViewProfile_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			try
			{
				// Forwarded on every selection change; how the selection is used is left to
				// SetProfile in the mediator.
				mediator.SetProfile();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
        }
        #endregion listViewProfile_SelectedIndexChanged(object sender, EventArgs e)

        #region inputPanel_EnabledChanged(object sender, EventArgs e)
        //***********************************************************************
		/// <summary>
		/// Handles the EnabledChanged event
		/// </summary>
		/// <param name="sender">who fired the event</param>
		/// <param name="e">the event</param>
		//***********************************************************************
        private void inputPanel_EnabledChanged(object sender, System.EventArgs e)
        {
			try
			{
				// Uses the same call as GotFocus, because showing or hiding the input panel
				// changes the visible desktop and the layout must follow.
				mediator.GotFocus();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
        }
        #endregion inputPanel_EnabledChanged(object sender, EventArgs e)
    
        #region ProfilesForm_GotFocus(object sender, EventArgs e)
        //***********************************************************************
		/// <summary>
		/// Handles the GotFocus event
		/// </summary>
		/// <param name="sender">who fired the event</param>
		/// <param name="e">the event</param>
		//***********************************************************************
        private void ProfilesForm_GotFocus(object sender, System.EventArgs e)
        {
			try
			{
				mediator.GotFocus();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
        }
        #endregion ProfilesForm_GotFocus(object sender, EventArgs e)

        #region ProfilesForm_Closed(object sender, EventArgs e)
        //***********************************************************************
		/// <summary>
		/// Handles the Closed event
		/// </summary>
		/// <param name="sender">who fired the event</param>
		/// <param name="e">the event</param>
		//***********************************************************************
        private void ProfilesForm_Closed(object sender, System.EventArgs e)
        {
			try
			{
				// Exceptions are dropped because Closed runs after the form is gone, so no error
				// box is shown.
				mediator.CloseForm();
			}
			catch(Exception)
			{
			}
        }
#endregion ProfilesForm_Closed(object sender, EventArgs e)

        #region ProfilesForm_Activated(object sender, EventArgs e)
		/// <summary>
		/// Handles Activated, raised whenever the form becomes the active window, by passing it to
		/// mediator.Activate; errors are shown like those of the other handlers.
		/// </summary>
		private void ProfilesForm_Activated(object sender, System.EventArgs e)
		{
			try
			{
				mediator.Activate();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}
		#endregion ProfilesForm_Activated(object sender, EventArgs e)
		#endregion Control event handlers
	}
}
