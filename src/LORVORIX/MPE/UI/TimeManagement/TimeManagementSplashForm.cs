/*
 * Shows a startup splash screen and holds the program entry point. Main checks the key file
 * through CheckKey, shows this form, then initializes culture, database and parameters, calling
 * PulseNotifier.Pulse between stages while the form's NotifyPulse steps the progress bar. It then
 * replaces the splash with the main form and runs the message loop until that form closes. Control
 * positions are not set in InitializeComponents but in the Activated handler, from the current
 * screen size.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using LORVORIX.MPE.Util;
using LORVORIX.MPE.DataMapper;

namespace LORVORIX.MPE.UI.TimeManagement {
	public class TimeManagementSplashForm:Form,PulseObserver {
		private System.Windows.Forms.Label           labelCopyright;
		private System.Windows.Forms.ProgressBar     progressBar;
		private System.Windows.Forms.PictureBox      pictureBox;
		private System.Windows.Forms.Label           labelMIVIZA;
		private System.Windows.Forms.Label           labelTM;
		private System.Windows.Forms.Label           labelVersion;
		private System.Windows.Forms.Label           labelAllRightsReserved;

		/// <summary>
		/// Notifier on which the constructor registers this form as a PulseObserver.
		/// </summary>
		private PulseNotifier                        pulseNotifier;

		/// <summary>
		/// Screen the current layout was computed for; it stays null until the first activation and
		/// lets the Activated handler skip the layout when the screen is unchanged.
		/// </summary>
		private Screen                               currentScreen;

		/// <summary>
		/// InitializeComponents must run first, because the following lines set the picture box and
		/// version label it creates; the Text set here replaces the title set there.
		/// </summary>
		public TimeManagementSplashForm() {
			InitializeComponents();

			Text=ApplicationSingleton.ApplicationName;
			pictureBox.Image=new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.TimeManagement.Time.jpg"));
			labelVersion.Text=VersionSingleton.Name;

			pulseNotifier=new PulseNotifier();
			pulseNotifier.Register(this);
		}

		/// <summary>
		/// Disposes each child control, and the bitmap loaded in the constructor before its
		/// PictureBox, then runs the base form cleanup.
		/// </summary>
		protected override void Dispose(bool disposing) {
			labelCopyright.Dispose();
			progressBar.Dispose();
			pictureBox.Image.Dispose();
			pictureBox.Dispose();
			labelMIVIZA.Dispose();
			labelTM.Dispose();
			labelVersion.Dispose();
			labelAllRightsReserved.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Adds 10 only while the result stays within Maximum, because a Value above Maximum
		/// throws. Maximum is never set, so it keeps the default of 100: a Value of 90 moves to
		/// 100, and a Value of 95 stays at 95 instead of reaching 105. DoEvents lets the bar
		/// repaint while startup work holds the UI thread.
		/// </summary>
		public void NotifyPulse() {
			if (progressBar.Value<=progressBar.Maximum-10) {
				progressBar.Value+=10;
				Application.DoEvents();
			}
		}
  
		/// <summary>
		/// Returns false when the key file is missing from the executing assembly's directory.
		/// Otherwise it reads only the first line and returns the registration check of that line
		/// against rpnKey. The reader is closed before the check; on any exception it is closed
		/// again, failures of that close are ignored, and the exception is rethrown.
		/// </summary>
		public static bool CheckKey(byte[] rpnKey,string keyFileName) {
			string keyFilePath;
			string key;
			FileInfo keyFileInfo;
			StreamReader streamReader;

			// trouve le fichier de cl dans le mme rpertoir que l'application
			keyFilePath=Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase)
				+"\\"+keyFileName;
			// trouve le fichier
			keyFileInfo=new FileInfo(keyFilePath);
					
			if (keyFileInfo.Exists) {
				// ouvre le fichier
				streamReader=new StreamReader(keyFilePath);
				try {
					key=streamReader.ReadLine();
					streamReader.Close();
					return InTheHand.Registration.Check(rpnKey,key);
				}
				catch (Exception exception) {
					try {
						streamReader.Close();
					}
					catch {}
					throw exception;
				}
			}
			else
				return false;
		}

		/// <summary>
		/// Runs startup in a fixed order: application and version setup, splash, culture, database,
		/// parameters, then the main form. An exception from any step is shown in an error box and
		/// the program exits.
		/// </summary>
		static void Main() {
			byte[] rpnKey=new Byte[56];

			try {
				TimeManagementSplashForm timeManagementSplashForm;
				TimeManagementForm       timeManagementForm;
				GlobalApplication        globalApplication;
				
				globalApplication=new GlobalApplication();
				globalApplication.InitializeApplication("MIVIZA Time Management");
				// The third argument is the negation of CheckKey's result. It is true when the key
				// file is missing or its first line fails the check.
				globalApplication.InitializeVersion(rpnKey,
					                                  "TimeManagement.key",
					                                  !TimeManagementSplashForm.CheckKey(rpnKey,"TimeManagement.key"),
				                                    "1.2.0","EN");

				timeManagementSplashForm=new TimeManagementSplashForm();
				FormManager.FitToScreen(timeManagementSplashForm);
				timeManagementSplashForm.Show();
				// DoEvents paints the splash before the initialization steps below run on the UI
				// thread.
				Application.DoEvents();
				PulseNotifier.Pulse();

				globalApplication.InitializeCulture();
				globalApplication.InitializeDatabase();
				globalApplication.InitializeParamList(ParameterMapper.LoadList("TM"));
				PulseNotifier.Pulse();

				timeManagementForm=new TimeManagementForm();
				FormManager.FitToScreen(timeManagementForm);
				// The main form is shown before the splash is released, so a window stays on
				// screen during the switch.
				timeManagementForm.Show();
				timeManagementSplashForm.Dispose();
				timeManagementSplashForm.Close();
				// Run blocks until the main form closes. Form disposal and Terminate follow only
				// on a normal exit, not after an exception.
				Application.Run(timeManagementForm);
				timeManagementForm.Dispose();
				globalApplication.Terminate();

				Application.Exit();
			}
			catch (Exception exception) {
				ErrorMessageBox.Show(exception);
				Application.Exit();
			}
		}

		/// <summary>
		/// Creates and parents the controls and sets only their fonts, colors and texts; the
		/// Activated handler sizes and places them to fit the screen.
		/// </summary>
		private void InitializeComponents() {
			this.labelMIVIZA=new System.Windows.Forms.Label();
			this.labelAllRightsReserved=new System.Windows.Forms.Label();
			this.progressBar=new System.Windows.Forms.ProgressBar();
			this.labelTM=new System.Windows.Forms.Label();
			this.labelVersion=new System.Windows.Forms.Label();
			this.labelCopyright=new System.Windows.Forms.Label();
			this.pictureBox=new System.Windows.Forms.PictureBox();

			this.pictureBox.Parent=this;
			this.labelMIVIZA.Parent=this;
			this.labelTM.Parent=this;
			this.labelVersion.Parent=this;
			this.labelCopyright.Parent=this;
			this.labelAllRightsReserved.Parent=this;
			this.progressBar.Parent=this;

			this.labelMIVIZA.Font=new System.Drawing.Font("Microsoft Sans Serif",18F,FontStyle.Bold);
			this.labelMIVIZA.ForeColor=System.Drawing.Color.FromArgb(((System.Byte)(0)),((System.Byte)(128)),((System.Byte)(255)));
			this.labelMIVIZA.Text="MIVIZA";
			this.labelMIVIZA.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
			this.labelAllRightsReserved.Font=new System.Drawing.Font("Microsoft Sans Serif",9.75F,FontStyle.Regular);
			this.labelAllRightsReserved.ForeColor=System.Drawing.Color.Black;
			this.labelAllRightsReserved.Text="Sample Author, All rights reserved";
			this.labelAllRightsReserved.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
			this.labelTM.Font=new System.Drawing.Font("Microsoft Sans Serif",14.25F,FontStyle.Bold);
			this.labelTM.ForeColor=System.Drawing.Color.FromArgb(((System.Byte)(0)),((System.Byte)(128)),((System.Byte)(255)));
			this.labelTM.Text="Time Management";
			this.labelTM.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
			this.labelVersion.Font=new System.Drawing.Font("Microsoft Sans Serif",9.75F,FontStyle.Regular);
			this.labelVersion.ForeColor=System.Drawing.Color.Black;
			this.labelVersion.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
			this.labelCopyright.Font=new System.Drawing.Font("Microsoft Sans Serif",9.75F,FontStyle.Regular);
			this.labelCopyright.ForeColor=System.Drawing.Color.Black;
			this.labelCopyright.Text="Copyright (C) 2003-2005";
			this.labelCopyright.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
			this.pictureBox.SizeMode=System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox.BackColor=System.Drawing.Color.Black;

			// With no control box, the splash shows no close button.
			this.ControlBox=false;
			this.Text="Time Management";

			this.Activated+=new EventHandler(TimeManagementSplashForm_Activated);
		}

		/// <summary>
		/// Recomputes the layout only when the current screen differs from the one last laid out,
		/// so later activations on the same screen do nothing. On screens 240 pixels tall or less,
		/// every control moves up by 80 and the picture shrinks to 60 pixels high. On a 240 by 240
		/// screen the bar sits at x=30, y=150 and the last label spans y=191 to 211. The client
		/// area then covers the whole screen.
		/// </summary>
		private void TimeManagementSplashForm_Activated(object sender,EventArgs e) {
			Screen screen;

			screen=Screen.Current;
			if (currentScreen==null || !currentScreen.Equals(screen)) {
				int offsetY;

				currentScreen=screen;

				if (screen.Bounds.Height<=240)
					offsetY=80;
				else
					offsetY=0;

				this.pictureBox.Bounds=new Rectangle(0,0,screen.Bounds.Width,140-offsetY);
				this.labelMIVIZA.Bounds=new Rectangle(2,142-offsetY,screen.Bounds.Width-4,32);
				this.labelTM.Bounds=new Rectangle(2,174-offsetY,screen.Bounds.Width-4,28);
				this.labelVersion.Bounds=new Rectangle(2,204-offsetY,screen.Bounds.Width-4,20);
				// Centers the 180-pixel bar: x is half the screen width minus 90.
				this.progressBar.Bounds=new Rectangle(screen.Bounds.Width/2-90,230-offsetY,180,10);
				this.labelCopyright.Bounds=new Rectangle(2,251-offsetY,screen.Bounds.Width-4,20);
				this.labelAllRightsReserved.Bounds=new Rectangle(2,271-offsetY,screen.Bounds.Width-4,20);

				ClientSize=new Size(screen.Bounds.Width,screen.Bounds.Height);
			}
		}
	}
}
