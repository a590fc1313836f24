/*
 * A dialog that asks the user for a registration key. The constructor builds the controls and
 * hands each one, along with this form and the parent form, to a RegistrationMediator. It calls
 * Init last, because Init fills and sizes the registered controls. The form's event handlers only
 * forward to the mediator, which also holds the outcome that callers read through Result,
 * Registered and Key after the dialog closes. Control positions are set by the mediator's Activate
 * and GotFocus rather than here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.Money
{
	public class RegistrationForm : Form
	{
		// ------------------------------------------------------------------
		// Win Components
		// ------------------------------------------------------------------
		private Button buttonSubmit;
		private MainMenu mainMenu;
		private InputPanel inputPanel;
		private TextBox textBoxKey;
		private Label labelMessage;
		private Button buttonCancel;
		private Label labelOwnerNameDescription;
		private Label labelOwnerName;
		private Label labelHandango;
		private Panel panelRegistration;

		// Mediator
		RegistrationMediator mediator;

		public RegistrationForm(Form parentForm)
		{
			InitializeComponents();

			// Every Register call must precede Init, which reads the text box, input panel, labels
			// and screen.
			mediator = new RegistrationMediator();

			mediator.RegisterFormRegistration(this);
			mediator.RegisterParentForm(parentForm);
			mediator.RegisterTextBoxKey(textBoxKey);
			mediator.RegisterInputPanel(inputPanel);
			mediator.RegisterButtonSubmit(buttonSubmit);
			mediator.RegisterButtonCancel(buttonCancel);
			mediator.RegisterLabelOwnerName(labelOwnerName);
			mediator.RegisterLabelHandango(labelHandango);
			mediator.RegisterLabelMessage(labelMessage);
			mediator.RegisterLabelOwnerNameDescription(labelOwnerNameDescription);
			mediator.RegisterPanelRegistration(panelRegistration);

			mediator.Init();
		}

		/// <summary>
		/// This stays DialogResult.None, the enum's default, unless a submit succeeded or Cancel
		/// ran.
		/// </summary>
		public DialogResult Result
		{
			get
			{
				return mediator.Result;
			}
		}

		public bool Registered
		{
			get
			{
				return mediator.Registered;
			}
		}

		/// <summary>
		/// Holds the entered key only after a successful submit; otherwise it is null.
		/// </summary>
		public string Key
		{
			get
			{
				return mediator.Key;
			}
		}

		/// <summary>
		/// Each child control and the input panel are disposed before the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			buttonSubmit.Dispose();
			textBoxKey.Dispose();
			labelMessage.Dispose();
			buttonCancel.Dispose();
			labelOwnerNameDescription.Dispose();
			labelOwnerName.Dispose();
			labelHandango.Dispose();
			inputPanel.Dispose();
			panelRegistration.Dispose();

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponents() 
		{
			this.buttonSubmit = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.textBoxKey = new System.Windows.Forms.TextBox();
			this.labelMessage = new System.Windows.Forms.Label();
			this.labelOwnerNameDescription = new System.Windows.Forms.Label();
			this.labelOwnerName = new System.Windows.Forms.Label();
			this.labelHandango = new System.Windows.Forms.Label();
			this.panelRegistration = new System.Windows.Forms.Panel();
			// 
			// buttonSubmit
			// 
			this.buttonSubmit.Text = "Submit";
			this.buttonSubmit.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular);
			this.buttonSubmit.Click += new System.EventHandler(this.buttonSubmit_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular);
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// inputPanel
			// 
			this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
			// 
			// textBoxKey
			// 
			this.textBoxKey.MaxLength = 5;
			// The key box accepts at most five characters and starts empty.
			this.textBoxKey.Text = "";
			// 
			// labelMessage
			// 
			this.labelMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.labelMessage.Text = "Please enter your registration key";
			this.labelMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelOwnerNameDescription
			// 
			this.labelOwnerNameDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.labelOwnerNameDescription.Text = "Owner Name / Pocket PC ID";
			this.labelOwnerNameDescription.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelOwnerName
			// 
			this.labelOwnerName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.labelOwnerName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelHandango
			// 
			this.labelHandango.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.labelHandango.Text = "Get your registration key at www.handango.com";
			this.labelHandango.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// panelRegistration
			// 
			this.labelMessage.Parent = this.panelRegistration;
			this.labelHandango.Parent = this.panelRegistration;
			this.textBoxKey.Parent = this.panelRegistration;
			this.labelOwnerNameDescription.Parent = this.panelRegistration;
			this.labelOwnerName.Parent = this.panelRegistration;
			this.buttonSubmit.Parent = this.panelRegistration;
			this.buttonCancel.Parent = this.panelRegistration;
			this.panelRegistration.Parent = this;
			// 
			// frmRegistration
			// 
			this.ControlBox = false;
			this.Menu = this.mainMenu;
			this.Text = "";
			this.GotFocus += new System.EventHandler(this.RegistrationForm_GotFocus);
			this.Closed += new System.EventHandler(this.RegistrationForm_Closed);
			this.Activated += new System.EventHandler(this.RegistrationForm_Activated);
		}

		#endregion


		// ------------------------------------------------------------------
		// Events
		// ------------------------------------------------------------------

		private void buttonSubmit_Click(object sender, EventArgs e)
		{
			try
			{
				// A rejected key leaves the form open. Exceptions from the check or the close are
				// shown in an error box rather than escaping the event.
				mediator.SubmitAndQuit();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			try
			{
				// Quit records a negative result and closes the form; any exception here is
				// swallowed without a message.
				mediator.Quit();
			}
			catch(Exception) {}
		}
	
		/// <summary>
		/// Showing or hiding the input panel changes the visible desktop height, so the same
		/// relayout as GotFocus runs. The mediator skips it while it disables the panel during
		/// closing.
		/// </summary>
		private void inputPanel_EnabledChanged(object sender, EventArgs e)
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

		private void RegistrationForm_Activated(object sender, EventArgs e)
		{
			try
			{
				// Activate repositions the width-dependent controls only when the screen differs
				// from the one last laid out.
				mediator.Activate();
			}
			catch(Exception ex)
			{
				ErrorMessageBox.Show(ex);
			}
		}

		private void RegistrationForm_Closed(object sender, EventArgs e)
		{
			try
			{
				// Exceptions are dropped here; a null parent is already checked inside the
				// mediator.
				mediator.BringParentFormToFront();
			}
			catch {}
		}
	
		private void RegistrationForm_GotFocus(object sender, EventArgs e)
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
	}
}
