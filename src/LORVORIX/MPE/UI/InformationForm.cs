/*
 * The constructor fills the four labels once. Activation lays them out again whenever the current
 * screen differs from the one used last time, and closing raises the form this one was opened
 * from. The label texts come from the application and version singletons and a fixed database
 * path, and the limits line depends on whether the version is a demo.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI
{
	// Tools > Information... of both programs: which program and version runs, the demo limits, the database file.
	public class InformationForm : Form
	{
		private System.Windows.Forms.Label labelApplication;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Label labelLimits;
		private System.Windows.Forms.Label labelDatabase;
		/// <summary>
		/// Form raised again when this one closes.
		/// </summary>
		private Form parentForm;
		/// <summary>
		/// Screen of the last layout; null until the first activation, so the first Activated
		/// always lays out.
		/// </summary>
		private Screen currentScreen;

		public InformationForm(Form parentForm)
		{
			// The labels must exist before the texts below are assigned to them.
			this.InitializeComponents();

			this.parentForm = parentForm;
			this.labelApplication.Text = ApplicationSingleton.ApplicationName;
			this.labelVersion.Text = VersionSingleton.Name;
			if (VersionSingleton.DemoVersion)
			{
				this.labelLimits.Text = "Demo version: at most 5 accounts, 50 transactions, 5 projects and 50 entries.";
			}
			else
			{
				this.labelLimits.Text = "Registered version.";
			}
			this.labelDatabase.Text = "Database: \\My Documents\\MPE.cdb";
		}

		protected override void Dispose(bool disposing)
		{
			// The labels are disposed whatever the disposing flag says, and the base form
			// afterwards.
			this.labelApplication.Dispose();
			this.labelVersion.Dispose();
			this.labelLimits.Dispose();
			this.labelDatabase.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponents()
		{
			this.labelApplication = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.labelLimits = new System.Windows.Forms.Label();
			this.labelDatabase = new System.Windows.Forms.Label();
			this.labelApplication.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
			this.labelApplication.ForeColor = Color.FromArgb(0, 128, 255);
			this.labelVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.labelLimits.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.labelDatabase.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.labelApplication.Parent = this;
			this.labelVersion.Parent = this;
			this.labelLimits.Parent = this;
			this.labelDatabase.Parent = this;
			// Empty caption; the labels carry all the text.
			this.Text = "";
			this.Closed += new EventHandler(InformationForm_Closed);
			this.Activated += new EventHandler(InformationForm_Activated);
		}

		private void InformationForm_Activated(object sender, EventArgs e)
		{
			Screen screen = Screen.Current;

			if (this.currentScreen == null || !this.currentScreen.Equals(screen))
			{
				this.currentScreen = screen;

				// Each label spans the screen width minus 4 pixels on either side; on a
				// 240-pixel-wide screen they are 232 wide, stacked at y 4, 28, 56 and 120.
				this.labelApplication.Bounds = new Rectangle(4, 4, (screen.Bounds.Width - 8), 20);
				this.labelVersion.Bounds = new Rectangle(4, 28, (screen.Bounds.Width - 8), 20);
				this.labelLimits.Bounds = new Rectangle(4, 56, (screen.Bounds.Width - 8), 60);
				this.labelDatabase.Bounds = new Rectangle(4, 120, (screen.Bounds.Width - 8), 36);

				// The client area takes the whole screen size.
				this.ClientSize = new Size(screen.Bounds.Width, screen.Bounds.Height);
			}
		}

		private void InformationForm_Closed(object sender, EventArgs e)
		{
			try
			{
				// Any exception here is ignored, so closing cannot fail.
				this.parentForm.BringToFront();
			}
			catch (Exception)
			{
				// Nothing to do
			}
		}
	}
}
