/*
 * Drives a profile list screen for its form. The form first hands over its controls through the
 * Register methods and then calls Init. Init, Activate and LoadProfiles all touch those controls,
 * so every registration has to come first. LoadProfiles fills the list view from the profile
 * mapper and keeps profileIds in step with it, so a row index maps to a profile id. Add, modify
 * and delete open dialogs or call the mapper, the Notify methods reload the list, and CloseForm
 * undoes the observer registration made in Init.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
	public class ProfilesMediator
	{
		private Form formProfiles;
		private Form parentForm;
		private InputPanel inputPanel;
		private ListView listViewProfile;
		private MenuItem menuItemContextModifyProfile;
		private MenuItem menuItemContextDeleteProfile;
		private ColumnHeader columnHeaderName;
		private Panel panelProfiles;

		// Iternal State
		private ArrayList profileIds;

		// Observers
		private ProfileNotifier profileNotifier;
		
		// Pocket PC screen size
		private Screen currentScreen;

		public ProfilesMediator() 
		{
			// profileIds holds one profile id per list view row, in the same order, so
			// SelectedIndices[0] turns into an id by plain indexing.
			profileIds = new ArrayList();
		}
	
		public void Init()
		{
			Activate();
			LoadProfiles(-1);

			// register notifier
			profileNotifier = new ProfileNotifier();
			// The cast throws unless the registered form implements ProfileObserver; CloseForm
			// later unregisters the same form.
			profileNotifier.Register((ProfileObserver) formProfiles);
		}

		// --------------------------------------------------------------------
		// Controls
		// --------------------------------------------------------------------

		public void SetProfile()
		{
			// Modify and delete act on exactly one profile, so both menu items are enabled only
			// when a single row is selected, and disabled for none or several.
			if(listViewProfile.SelectedIndices.Count == 1)
			{
				menuItemContextModifyProfile.Enabled = true;
				menuItemContextDeleteProfile.Enabled = true;
			}
			else
			{
				menuItemContextModifyProfile.Enabled = false;
				menuItemContextDeleteProfile.Enabled = false;
			}
		}

		public void AddProfile()
		{
			FormManager.ShowDialogForm(
				formProfiles, new ProfileForm(formProfiles));
		}

		public void ModifyProfile()
		{
			if(listViewProfile.SelectedIndices.Count == 1)
			{
				// Valid because LoadProfiles rebuilds the list and profileIds together, keeping
				// row i paired with id i.
				int id = (int) profileIds[listViewProfile.SelectedIndices[0]];
				FormManager.ShowDialogForm(
					formProfiles, new ProfileForm(formProfiles, id));
			}
		}

		public void DeleteProfile()
		{
			if(listViewProfile.SelectedIndices.Count == 1)
			{
				if(DeleteProfileMessageBox.Show() == DialogResult.Yes)
				{
					Cursor.Current = Cursors.WaitCursor;
					try
					{
						int profileId = 
							(int) profileIds[listViewProfile.SelectedIndices[0]];

						// Observers are told of the deletion only when the mapper reports success;
						// the finally block restores the cursor even if the mapper throws.
						if(DataMapper.ProfileMapper.Delete(profileId))
						{
							ProfileNotifier.Delete(profileId);
						}
					}
					finally
					{
						Cursor.Current = Cursors.Default;
					}
				}
			}
		}

		// --------------------------------------------------------------------
		// Notifiers
		// --------------------------------------------------------------------

		public void NotifyInsertProfile(Profile profile)
		{
			// Reloading with the profile's id reselects the inserted or updated row.
			LoadProfiles(profile.Id);
		}

		public void NotifyUpdateProfile(Profile profile)
		{
			LoadProfiles(profile.Id);
		}

		public void NotifyDeleteProfile(int profileId)
		{
			// The deleted profile is gone, so -1 leaves no row selected.
			LoadProfiles(-1);
		}

		// --------------------------------------------------------------------
		// Events
		// --------------------------------------------------------------------

		public void CloseForm()
		{
			profileNotifier.Unregister((ProfileObserver) formProfiles);
			parentForm.BringToFront();
		}
	
		public void Activate()
		{
			Screen screen = Screen.Current;
			// currentScreen is null on the first call, so the column is always sized once; later
			// calls resize it only when the screen has changed.
			if (currentScreen == null || !currentScreen.Equals(screen))
			{
				columnHeaderName.Width = screen.Bounds.Width;
				currentScreen = Screen.Current;
			}
		}

		public void GotFocus()
		{
			Screen screen = Screen.Current;
			Rectangle desktop = 
				screen.GetVisibleDesktop(inputPanel);
			int offset = screen.Offset;

			// The list extends one pixel past each side, and its height is the visible desktop
			// left by the input panel plus one pixel and the screen offset.
			listViewProfile.Bounds = new Rectangle(
				-1, 0, desktop.Width + 2, desktop.Height + 1 + offset);

			panelProfiles.Bounds = 
				new Rectangle(0, 0, desktop.Width, desktop.Height + 1);
		}

		// --------------------------------------------------------------------
		// Registration methods
		// --------------------------------------------------------------------

		public void RegisterFormProfiles(Form formProfiles)
		{
			this.formProfiles = formProfiles;
		}
		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		public void RegisterListViewProfile(ListView listViewProfile)
		{
			this.listViewProfile = listViewProfile;
		}

		public void RegisterMenuItemContextModifyProfile(
			MenuItem menuItemContextModifyProfile)
		{
			this.menuItemContextModifyProfile = menuItemContextModifyProfile;
		}

		public void RegisterMenuItemContextDeleteProfile(
			MenuItem menuItemContextDeleteProfile)
		{
			this.menuItemContextDeleteProfile = menuItemContextDeleteProfile;
		}

		public void RegisterColumnHeaderName(ColumnHeader columnHeaderName)
		{
			this.columnHeaderName = columnHeaderName;
		}

		public void RegisterPanelProfiles(Panel panelProfiles)
		{
			this.panelProfiles = panelProfiles;
		}

		// ------------------------------------------------------------------------
		// Process Methods
		// ------------------------------------------------------------------------

		private void LoadProfiles(int id)
		{
			// Items and profileIds are cleared together and each loop pass adds one of each, so
			// their indices stay aligned.
			listViewProfile.Items.Clear();
			profileIds.Clear();

			DataTable tblProfiles = 
				DataMapper.ProfileMapper.LoadViewList().Tables[0];

			int profileId;

			for(int i = 0; i < tblProfiles.Rows.Count; i++)
			{
				profileId = (int) tblProfiles.Rows[i]["Id"];

				listViewProfile.Items.Add(
					new ListViewItem((string) tblProfiles.Rows[i]["Name"]));
				profileIds.Add(profileId);
			
				// Item i was added in this same pass; with id -1 no row matches, so nothing is
				// selected.
				if(profileId == id)
				{
					listViewProfile.Items[i].Selected = true;
				}
			}
		}
	}
}
