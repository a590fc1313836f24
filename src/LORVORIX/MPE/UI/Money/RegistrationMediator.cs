/*
 * Holds the logic and result of the registration dialog. Once its form has registered the
 * controls, Init lays them out, may open the input panel, shows the owner name and focuses the key
 * box. SubmitAndQuit accepts the key only when Registration.Check passes it and otherwise keeps
 * the dialog open; both it and Quit set result and registered before closing. Activate positions
 * the controls that depend on screen width, and GotFocus positions those that depend on the space
 * the input panel leaves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using InTheHand;
using LORVORIX.MPE.Util;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
	public class RegistrationMediator
	{
		private Form formRegistration;
		private Form parentForm;
		private TextBox textBoxKey;
		private InputPanel inputPanel;
		private Button buttonSubmit;
		private Button buttonCancel;
		private Label labelOwnerName;
		private Label labelHandango;
		private Label labelMessage;
		private Label labelOwnerNameDescription;
		private Panel panelRegistration;
		
		// Internal state
		private bool dontUpdateInputPanel;
		private DialogResult result;
		private bool registered;
		private string key;
		
		// Pocket PC screen size
		private Screen currentScreen;
		
		public RegistrationMediator()
		{}
		
		public DialogResult Result
		{
			get
			{
				return result;
			}
		}

		public bool Registered
		{
			get
			{
				return registered;
			}
		}

		public string Key
		{
			get
			{
				return key;
			}
		}

		public void Init()
		{
			// Activate runs first so currentScreen is set before the condition below reads it.
			Activate();

			// We can't be evil :)
			if(!inputPanel.Enabled
				&& ((currentScreen.Size != ScreenSize.Small)
				|| (currentScreen.Orientation != ScreenOrientation.Landscape
				&& !currentScreen.IsSquare)
				))
			{
				// The panel is opened unless it is already on, or the screen is small and either
				// landscape or square; a small landscape screen keeps it closed.
				inputPanel.Enabled = true;
			}

			// Fill controls
			labelOwnerName.Text = new Owner().Name;
			
			// Give focus here
			textBoxKey.Focus();
		}

		public void BringParentFormToFront()
		{
			if(parentForm != null)
			{
				parentForm.BringToFront();
			}
		}

		public void SubmitAndQuit()
		{
			// The typed text is checked against VersionSingleton.RpnKey; the key, the Yes result
			// and the registered flag are stored only on success.
			if(Registration.Check(VersionSingleton.RpnKey, textBoxKey.Text))
			{
				// set state
				key = textBoxKey.Text;
				result = DialogResult.Yes;
				registered = true;

				if(inputPanel.Enabled)
				{
					// The flag makes any GotFocus relayout triggered by this change do nothing
					// while the dialog shuts down, and it is cleared right after.
					dontUpdateInputPanel = true;
					inputPanel.Enabled = false;
					dontUpdateInputPanel = false;
				}

				formRegistration.Close();
			}
			else
			{
				InvalidRegistrationKeyMessageBox.Show();
			}
		}
		
		public void Quit()
		{
			// set state
			registered = false;
			// Cancelling records No and leaves key as it was.
			result = DialogResult.No;

			if(inputPanel.Enabled)
			{
				dontUpdateInputPanel = true;
				inputPanel.Enabled = false;
				dontUpdateInputPanel = false;
			}

			formRegistration.Close();
		}

		public void Activate()
		{
			Screen screen = Screen.Current;
			// The key box is 78 pixels wide and centred, so on a 240-pixel-wide screen it starts
			// at x = 81.
			if (currentScreen == null || !currentScreen.Equals(screen))
			{
				textBoxKey.Bounds = new Rectangle(
					(screen.Bounds.Width - 78) / 2,
					38,
					78, 20);

				labelMessage.Bounds = new Rectangle(
					0, 
					10, 
					screen.Bounds.Width, 
					20);

				labelOwnerNameDescription.Bounds = new Rectangle(
					0,
					108,
					screen.Bounds.Width,
					20);

				labelOwnerName.Bounds = new Rectangle(
					0,
					130,
					screen.Bounds.Width,
					20);

				labelHandango.Bounds = new Rectangle(
					0,
					68,
					screen.Bounds.Width,
					28);

				currentScreen = Screen.Current;
			}
		}

		public void GotFocus()
		{
			if(!dontUpdateInputPanel)
			{
				Screen screen = Screen.Current;
				Rectangle desktop = screen.GetVisibleDesktop(inputPanel);
				int offset = screen.Offset;
                
				// Both 60-pixel buttons sit 28 pixels above the bottom of the visible desktop,
				// plus the screen offset. On a 240-pixel-wide desktop, Submit starts at x = 108
				// and Cancel at x = 172, leaving a 4-pixel gap between them and 8 pixels at the
				// right.
				buttonSubmit.Bounds = new Rectangle(
					desktop.Width - 132, desktop.Height - 28 + offset, 60, 20);

				buttonCancel.Bounds = new Rectangle(
					desktop.Width - 68, desktop.Height - 28 + offset, 60, 20);

				panelRegistration.Bounds = 
					new Rectangle(0, 0, desktop.Width, desktop.Height + 1);
			}
		}

		// -------------------------------------------------------------------
		// Registration Methods
		// -------------------------------------------------------------------

		public void RegisterFormRegistration(Form formRegistration)
		{
			this.formRegistration = formRegistration;
		}

		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		public void RegisterTextBoxKey(TextBox textBoxKey)
		{
			this.textBoxKey = textBoxKey;
		}

		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		public void RegisterButtonSubmit(Button buttonSubmit)
		{
			this.buttonSubmit = buttonSubmit;
		}

		public void RegisterButtonCancel(Button buttonCancel)
		{
			this.buttonCancel = buttonCancel;
		}

		public void RegisterLabelOwnerName(Label labelOwnerName)
		{
			this.labelOwnerName = labelOwnerName;
		}

		public void RegisterLabelHandango(Label labelHandango)
		{
			this.labelHandango = labelHandango;
		}

		public void RegisterLabelMessage(Label labelMessage)
		{
			this.labelMessage = labelMessage;
		}

		public void RegisterLabelOwnerNameDescription(
			Label labelOwnerNameDescription)
		{
			this.labelOwnerNameDescription = labelOwnerNameDescription;
		}

		public void RegisterPanelRegistration(Panel panelRegistration)
		{
			this.panelRegistration = panelRegistration;
		}
	}
}
