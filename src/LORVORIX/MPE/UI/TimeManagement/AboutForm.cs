/*
 * Builds an about window with a stretched picture and five centred labels, one of which shows the
 * version text from VersionSingleton.Name. The layout is applied on activation, only when the
 * screen differs from the one last laid out, and the whole screen becomes the client area. Closing
 * the window brings the form that opened it back to the front.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class AboutForm : Form
	{
		private System.Windows.Forms.Label labelMIVIZA;
		private System.Windows.Forms.Label labelTM;
		private System.Windows.Forms.Label labelCopyright;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Label labelAllRightsReserved;
		private System.Windows.Forms.PictureBox pictureBox;
		private Form parentForm;
		/// <summary>
		/// The screen last laid out on; null until the first activation.
		/// </summary>
		private Screen currentScreen;

		public AboutForm(Form parentForm)
		{
			this.InitializeComponents();

			this.parentForm = parentForm;
			// The picture comes from an image embedded in the assembly; if no resource has this
			// name the stream is null and the Bitmap cannot be built.
			this.pictureBox.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"LORVORIX.MPE.UI.TimeManagement.Time.jpg"));
			this.labelVersion.Text = VersionSingleton.Name;
		}

		protected override void Dispose(bool disposing)
		{
			this.labelMIVIZA.Dispose();
			this.labelTM.Dispose();
			this.labelCopyright.Dispose();
			this.labelVersion.Dispose();
			this.labelAllRightsReserved.Dispose();
			// The bitmap was created by this form from the resource stream, so it is disposed here
			// along with its box.
			this.pictureBox.Image.Dispose();
			this.pictureBox.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponents()
		{
			this.pictureBox = new PictureBox();
			this.labelMIVIZA = new System.Windows.Forms.Label();
			this.labelTM = new System.Windows.Forms.Label();
			this.labelCopyright = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.labelAllRightsReserved = new System.Windows.Forms.Label();
			this.pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pictureBox.BackColor = Color.Black;
			this.labelMIVIZA.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold);
			this.labelMIVIZA.ForeColor = Color.FromArgb(0, 128, 255);
			this.labelMIVIZA.Text = "MIVIZA";
			this.labelMIVIZA.TextAlign = ContentAlignment.MiddleCenter;
			this.labelTM.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold);
			this.labelTM.ForeColor = Color.FromArgb(0, 128, 255);
			this.labelTM.Text = "Time Management";
			this.labelTM.TextAlign = ContentAlignment.MiddleCenter;
			this.labelCopyright.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.labelCopyright.ForeColor = Color.Black;
			this.labelCopyright.Text = "Copyright (C) 2003-2005";
			this.labelCopyright.TextAlign = ContentAlignment.MiddleCenter;
			this.labelVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.labelVersion.ForeColor = Color.Black;
			this.labelVersion.TextAlign = ContentAlignment.MiddleCenter;
			this.labelAllRightsReserved.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.labelAllRightsReserved.ForeColor = Color.Black;
			this.labelAllRightsReserved.Text = "Sample Author, All rights reserved";
			this.labelAllRightsReserved.TextAlign = ContentAlignment.MiddleCenter;
			this.pictureBox.Parent = this;
			this.labelMIVIZA.Parent = this;
			this.labelTM.Parent = this;
			this.labelVersion.Parent = this;
			this.labelCopyright.Parent = this;
			this.labelAllRightsReserved.Parent = this;
			this.Text = "";
			this.Closed += new EventHandler(AboutForm_Closed);
			this.Activated += new EventHandler(AboutForm_Activated);
		}

		private void AboutForm_Activated(object sender, EventArgs e)
		{
			Screen screen = Screen.Current;

			// Each activation after the first lays out again only when the resolution or
			// orientation has changed.
			if (this.currentScreen == null || !this.currentScreen.Equals(screen))
			{
				this.currentScreen = screen;

				int delta;

				// Short screens lift everything by 80 pixels: at 320x240 the picture is 60 high
				// and the last label ends at 188, while at 240x320 the picture is 140 high and the
				// last label ends at 268.
				if (screen.Bounds.Height <= 240)
				{
					delta = 80;
				}
				else
				{
					delta = 0;
				}
				this.pictureBox.Bounds = new Rectangle(0, 0, screen.Bounds.Width, (140 - delta));
				// Labels keep a 2-pixel margin on each side, so on a 240-wide screen they are 236
				// wide.
				this.labelMIVIZA.Bounds = new Rectangle(2, (142 - delta), (screen.Bounds.Width - 4), 32);
				this.labelTM.Bounds = new Rectangle(2, (174 - delta), (screen.Bounds.Width - 4), 28);
				this.labelVersion.Bounds = new Rectangle(2, (204 - delta), (screen.Bounds.Width - 4), 20);
				this.labelCopyright.Bounds = new Rectangle(2, (226 - delta), (screen.Bounds.Width - 4), 20);
				this.labelAllRightsReserved.Bounds = new Rectangle(2, (248 - delta), (screen.Bounds.Width - 4), 20);

				this.ClientSize = new Size(screen.Bounds.Width, screen.Bounds.Height);
			}
		}

		private void AboutForm_Closed(object sender, EventArgs e)
		{
			try
			{
				// Any exception from the parent form is swallowed so closing this window never
				// fails on it.
				this.parentForm.BringToFront();
			}
			catch (Exception)
			{
				// Nothing to do
			}
		}
	}
}
