/*
 * Shows a static about screen with an embedded image above stacked, centered labels, one of which
 * carries the version name from VersionSingleton. The constructor builds and styles the controls
 * without positions, loads the image and sets the version text. Positions are computed in the
 * Activated handler, and only when the screen differs from the one last laid out for. Closing the
 * form tries to bring the parent form back to the front.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

using LORVORIX.MPE.Util;

#endregion

namespace LORVORIX.MPE.UI.Money
{
	public class AboutForm : Form
	{
		private System.Windows.Forms.Label labelMPE;
		private System.Windows.Forms.Label labelEmail;
		private System.Windows.Forms.Label labelMoney;
		private System.Windows.Forms.Label labelCopyright;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Label labelAllRightReserved;
        private System.Windows.Forms.PictureBox pictureBox;
		/// <summary>
		/// Form to bring to the front when this one closes; set once by the constructor and not
		/// null-checked, so a failure there is absorbed by the Closed handler.
		/// </summary>
		private Form parentForm;
        /// <summary>
        /// Screen the current layout was computed for; null until the first activation, which makes
        /// the first Activated event always lay the controls out.
        /// </summary>
        private Screen currentScreen;
		
		
		public AboutForm(Form parentForm)
		{
			// Controls must exist before the next lines assign an image and version text to them.
			this.InitializeComponents();
			
			this.parentForm = parentForm;
 			// The resource name must match the embedded GIF exactly; GetManifestResourceStream
 			// returns null for an unknown name, and the Bitmap cannot then be built.
 			this.pictureBox.Image = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"LORVORIX.MPE.UI.Money.Money.gif"));
			this.labelVersion.Text = VersionSingleton.Name;     
		}
		
		protected override void Dispose(bool disposing)
		{
			this.labelMPE.Dispose();
			this.labelEmail.Dispose();
			this.labelMoney.Dispose();
			this.labelCopyright.Dispose();
			this.labelVersion.Dispose();
			this.labelAllRightReserved.Dispose();
			// The form created this Bitmap in its constructor, so it releases it here before the
			// picture box.
			this.pictureBox.Image.Dispose();
			this.pictureBox.Dispose();
	
			base.Dispose(disposing);
		}

		/// <summary>
		/// Only creates, styles and parents the controls; no bounds are set here, so until the
		/// first activation every control keeps its default size and location.
		/// </summary>
		private void InitializeComponents()
		{
            this.pictureBox = new PictureBox();
			this.labelMPE = new System.Windows.Forms.Label();
			this.labelEmail = new System.Windows.Forms.Label();
			this.labelMoney = new System.Windows.Forms.Label();
			this.labelCopyright = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.labelAllRightReserved = new System.Windows.Forms.Label();
			this.pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			this.pictureBox.BackColor = Color.Black;
			this.labelMPE.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold);
			this.labelMPE.ForeColor = Color.FromArgb(0, 128, 255);
			this.labelMPE.Text = "MPE";
			this.labelMPE.TextAlign = ContentAlignment.MiddleCenter;
			this.labelEmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.labelEmail.ForeColor = Color.Black;
			this.labelEmail.Text = "support@moneyapp.example";
			this.labelEmail.TextAlign = ContentAlignment.MiddleCenter;
			this.labelMoney.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold);
			this.labelMoney.ForeColor = Color.FromArgb(0, 128, 255);
			this.labelMoney.Text = "Money";
			this.labelMoney.TextAlign = ContentAlignment.MiddleCenter;
			this.labelCopyright.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.labelCopyright.ForeColor = Color.Black;
			this.labelCopyright.Text = "Copyright (C) 2004-2005";
			this.labelCopyright.TextAlign = ContentAlignment.MiddleCenter;
			this.labelVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.labelVersion.ForeColor = Color.Black;
			this.labelVersion.TextAlign = ContentAlignment.MiddleCenter;
			this.labelAllRightReserved.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular);
			this.labelAllRightReserved.ForeColor = Color.Black;
			this.labelAllRightReserved.Text = "Jane Doe, All rights reserved";
			this.labelAllRightReserved.TextAlign = ContentAlignment.MiddleCenter;
			this.pictureBox.Parent = this;
			this.labelMPE.Parent = this;
			this.labelMoney.Parent = this;
			this.labelVersion.Parent = this;			
			this.labelCopyright.Parent = this;
			this.labelAllRightReserved.Parent = this;
			this.labelEmail.Parent = this;
			this.Text = "";
			this.Closed += new EventHandler(AboutForm_Closed);
            this.Activated += new EventHandler(AboutForm_Activated);			
		}
		
        /// <summary>
        /// Lays out for the current screen. At 320 pixels high, delta is 0, the image fills rows 0
        /// to 140 and the email label ends at row 290. At 240 pixels or less, delta is 80, the
        /// image shrinks to 60 rows and every label moves up by 80, so the email label ends at row
        /// 210, inside the screen. Labels are inset 2 pixels from each side.
        /// </summary>
        private void AboutForm_Activated(object sender, EventArgs e) 
        {
            Screen screen = Screen.Current;
            
			// Repeated activations on the same screen, compared with Equals, skip the relayout.
			if (this.currentScreen == null || !this.currentScreen.Equals(screen))
			{
                this.currentScreen = screen;

				int delta;
				
                if (screen.Bounds.Height <= 240)
                {
                    delta = 80;
                }
                else
                {
                    delta = 0;
                }
                this.pictureBox.Bounds = new Rectangle(0, 0, screen.Bounds.Width, (140 - delta));  		
                this.labelMPE.Bounds = new Rectangle(2, (142 - delta), (screen.Bounds.Width - 4), 32);
                this.labelMoney.Bounds = new Rectangle(2, (174 - delta), (screen.Bounds.Width - 4), 28);
                this.labelVersion.Bounds = new Rectangle(2, (204 - delta), (screen.Bounds.Width - 4), 20); 
                this.labelCopyright.Bounds = new Rectangle(2, (226 - delta), (screen.Bounds.Width - 4), 20);
                this.labelAllRightReserved.Bounds = new Rectangle(2, (248 - delta), (screen.Bounds.Width - 4), 20);
                this.labelEmail.Bounds = new Rectangle(2, (270 - delta), (screen.Bounds.Width - 4), 20);
				
				this.ClientSize = new Size(screen.Bounds.Width, screen.Bounds.Height);				
			}
			
        }		
		
		/// <summary>
		/// Any exception from BringToFront is swallowed, so this handler never throws.
		/// </summary>
		private void AboutForm_Closed(object sender, EventArgs e)
		{
			try
			{
				this.parentForm.BringToFront();
			}
			catch (Exception)
			{
				// Nothing to do
			}
		}
	}
}
