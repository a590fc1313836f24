/*
 * Holds the Money program's entry point and the splash screen shown while it starts. Main sets up
 * the application and version data, shows the splash, then initialises culture, database and
 * parameters, calling PulseNotifier.Pulse between stages. The splash registers itself as a pulse
 * observer and moves its progress bar on each notification. Once the main form exists it is shown
 * and the splash is disposed, then the message loop runs on the main form until it closes and the
 * application is terminated. Any exception during start-up or the run is shown in an error box and
 * ends the program.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using LORVORIX.MPE.Util;
using LORVORIX.MPE.DataMapper;
using LORVORIX.MPE.UI.TimeManagement;

namespace LORVORIX.MPE.UI.Money {
	public class MoneySplashForm:Form,PulseObserver {
		private System.Windows.Forms.Label           labelCopyright;
		private System.Windows.Forms.ProgressBar     progressBar;
		private System.Windows.Forms.PictureBox      pictureBox;
		private System.Windows.Forms.Label           labelMPE;
		private System.Windows.Forms.Label           labelMoney;
		private System.Windows.Forms.Label           labelVersion;
		private System.Windows.Forms.Label           labelAllRightsReserved;

		/// <summary>
		/// Created in the constructor, where this form registers itself as an observer.
		/// </summary>
		private PulseNotifier                        pulseNotifier;

		private Screen                               currentScreen;

		public MoneySplashForm() {
			InitializeComponents();

			Text=ApplicationSingleton.ApplicationName;
			pictureBox.Image=new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.Money.Money.gif"));
			labelVersion.Text=VersionSingleton.Name;

			pulseNotifier=new PulseNotifier();
			pulseNotifier.Register(this);
		}

		protected override void Dispose(bool disposing) {
			labelCopyright.Dispose();
			progressBar.Dispose();
			// The image was made from an embedded resource in the constructor, so it is disposed
			// on its own before its picture box.
			pictureBox.Image.Dispose();
			pictureBox.Dispose();
			labelMPE.Dispose();
			labelMoney.Dispose();
			labelVersion.Dispose();
			labelAllRightsReserved.Dispose();

			base.Dispose(disposing);
		}

		public void NotifyPulse() {
			// Adds 10 only while that cannot pass Maximum: with the default Maximum of 100, a
			// value of 90 goes to 100 and a value of 100 stays there. DoEvents lets the bar
			// repaint while start-up work is running.
			if (progressBar.Value<=progressBar.Maximum-10) {
				progressBar.Value+=10;
				Application.DoEvents();
			}
		}
  
		static void Main() {
			// A 56-byte buffer handed both to the key check and to InitializeVersion.
			byte[] rpnKey=new Byte[56];

			try {
				MoneySplashForm          moneySplashForm;
				MoneyForm                moneyForm;
				GlobalApplication        globalApplication;
				
				globalApplication=new GlobalApplication();
				globalApplication.InitializeApplication("MPE Money");
				// C# evaluates arguments left to right, so TimeManagementSplashForm.CheckKey runs
				// on rpnKey and the key file name before InitializeVersion is called, and its
				// result is passed negated.
				globalApplication.InitializeVersion(rpnKey,
					                                  "Money.key",
					                                  !TimeManagementSplashForm.CheckKey(rpnKey,"Money.key"),
				                                    "1.2.0","EN");

				moneySplashForm=new MoneySplashForm();
				FormManager.FitToScreen(moneySplashForm);
				moneySplashForm.Show();
				// Lets the splash paint before the slower start-up steps begin.
				Application.DoEvents();
				PulseNotifier.Pulse();

				globalApplication.InitializeCulture();
				globalApplication.InitializeDatabase();
				globalApplication.InitializeParamList(ParameterMapper.LoadList("MONEY"));
				PulseNotifier.Pulse();

				// The main form receives the splash form. It is shown before the splash is
				// disposed and closed.
				moneyForm=new MoneyForm(moneySplashForm);
				FormManager.FitToScreen(moneyForm);
				moneyForm.Show();
				moneySplashForm.Dispose();
				moneySplashForm.Close();
				// Blocks until the main form closes; the cleanup below runs only after that.
				Application.Run(moneyForm);
				moneyForm.Dispose();
				globalApplication.Terminate();

				Application.Exit();
			}
			catch (Exception exception) {
				// A failure at any point, inside the message loop as well, lands here, and the
				// cleanup after Run is then skipped.
				ErrorMessageBox.Show(exception);
				Application.Exit();
			}
		}

		private void InitializeComponents() {
			this.labelMPE=new System.Windows.Forms.Label();
			this.labelAllRightsReserved=new System.Windows.Forms.Label();
			this.progressBar=new System.Windows.Forms.ProgressBar();
			this.labelMoney=new System.Windows.Forms.Label();
			this.labelVersion=new System.Windows.Forms.Label();
			this.labelCopyright=new System.Windows.Forms.Label();
			this.pictureBox=new System.Windows.Forms.PictureBox();

			this.pictureBox.Parent=this;
			this.labelMPE.Parent=this;
			this.labelMoney.Parent=this;
			this.labelVersion.Parent=this;
			this.labelCopyright.Parent=this;
			this.labelAllRightsReserved.Parent=this;
			this.progressBar.Parent=this;

			this.labelMPE.Font=new System.Drawing.Font("Microsoft Sans Serif",18F,FontStyle.Bold);
			this.labelMPE.ForeColor=System.Drawing.Color.FromArgb(((System.Byte)(0)),((System.Byte)(128)),((System.Byte)(255)));
			this.labelMPE.Text="MPE";
			this.labelMPE.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
			this.labelAllRightsReserved.Font=new System.Drawing.Font("Microsoft Sans Serif",9.75F,FontStyle.Regular);
			this.labelAllRightsReserved.ForeColor=System.Drawing.Color.Black;
			this.labelAllRightsReserved.Text="Jane Doe, All rights reserved";
			this.labelAllRightsReserved.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
			this.labelMoney.Font=new System.Drawing.Font("Microsoft Sans Serif",14.25F,FontStyle.Bold);
			this.labelMoney.ForeColor=System.Drawing.Color.FromArgb(((System.Byte)(0)),((System.Byte)(128)),((System.Byte)(255)));
			this.labelMoney.Text="Money";
			this.labelMoney.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
			this.labelVersion.Font=new System.Drawing.Font("Microsoft Sans Serif",9.75F,FontStyle.Regular);
			this.labelVersion.ForeColor=System.Drawing.Color.Black;
			this.labelVersion.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
			this.labelCopyright.Font=new System.Drawing.Font("Microsoft Sans Serif",9.75F,FontStyle.Regular);
			this.labelCopyright.ForeColor=System.Drawing.Color.Black;
			this.labelCopyright.Text="Copyright (C) 2004-2005";
			this.labelCopyright.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
			this.pictureBox.SizeMode=System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox.BackColor=System.Drawing.Color.Black;

			this.ControlBox=false;
			this.Text="Money";

			this.Activated+=new EventHandler(MoneySplashForm_Activated);
		}

		private void MoneySplashForm_Activated(object sender,EventArgs e) {
			Screen screen;

			screen=Screen.Current;
			// Lays the controls out again only when the screen differs from the one used last
			// time.
			if (currentScreen==null || !currentScreen.Equals(screen)) {
				int offsetY;

				currentScreen=screen;

				// Screens 240 pixels tall or less lift every control by 80 and shrink the picture
				// from 140 to 60 pixels. On a 240 by 320 screen the bar sits at x 30, y 230; on
				// 320 by 240 it sits at x 70, y 150.
				if (screen.Bounds.Height<=240)
					offsetY=80;
				else
					offsetY=0;

				this.pictureBox.Bounds=new Rectangle(0,0,screen.Bounds.Width,140-offsetY);
				this.labelMPE.Bounds=new Rectangle(2,142-offsetY,screen.Bounds.Width-4,32);
				this.labelMoney.Bounds=new Rectangle(2,174-offsetY,screen.Bounds.Width-4,28);
				this.labelVersion.Bounds=new Rectangle(2,204-offsetY,screen.Bounds.Width-4,20);
				this.progressBar.Bounds=new Rectangle(screen.Bounds.Width/2-90,230-offsetY,180,10);
				this.labelCopyright.Bounds=new Rectangle(2,251-offsetY,screen.Bounds.Width-4,20);
				this.labelAllRightsReserved.Bounds=new Rectangle(2,271-offsetY,screen.Bounds.Width-4,20);

				// Makes the form cover the whole screen.
				ClientSize=new Size(screen.Bounds.Width,screen.Bounds.Height);
			}
		}
	}
}
