/*
 * A Windows CE form for picking a CSV file to import: a folder tree and a file list sit on one
 * panel, with a location label and cancel button on a sub-panel. The form holds no import logic;
 * the constructor builds the controls, registers each one with an ImportCsvMediator and then calls
 * Init, and every event handler forwards to that mediator. Most handler failures are shown in an
 * error box. A failed import while closing cancels the close, so the form stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.WindowsCE.Forms;
using Microsoft.Win32;
using System.Reflection;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class ImportCsvForm : Form
	{
		private TreeView treeViewFolders;
		private MainMenu mainMenu;
		private InputPanel inputPanel;
		private ListView listViewFiles;
		private CancelButton cancelButton;
		private ImageList imageList;
		private Label labelLocation;
		private Panel panelImport;
		private Panel panelImportType;
		
		/// <summary>
		/// Shared by every handler below; it is created in the constructor after
		/// InitializeComponents, so the controls exist before they are registered.
		/// </summary>
		private ImportCsvMediator mediator;
		
		public ImportCsvForm(Form parentForm)
		{
			InitializeComponents();
			
			mediator = new ImportCsvMediator();
			mediator.RegisterFormImportCsv(this);
			mediator.RegisterParentForm(parentForm);
			mediator.RegisterTreeViewFolders(treeViewFolders);
			mediator.RegisterListViewFiles(listViewFiles);
			mediator.RegisterCancelButton(cancelButton);	
			mediator.RegisterLabelLocation(labelLocation);
			mediator.RegisterPanelImportType(panelImportType);
			mediator.RegisterInputPanel(inputPanel);
			mediator.RegisterPanelImport(panelImport);

			// Called only after every control and the parent form are registered, so
			// initialisation can reach all of them.
			mediator.Init();
		}
		
		private void InitializeComponents()
		{
			treeViewFolders = new TreeView();
			imageList = new ImageList();
			mainMenu = new MainMenu();
			inputPanel = new InputPanel();
			listViewFiles = new ListView();
			panelImportType = new Panel();
			labelLocation = new Label();
			cancelButton = new CancelButton();
			panelImport = new Panel();
			//
			// treeViewFolders
			//
			this.treeViewFolders.ImageList = imageList;
			// These indexes follow the order of Images.Add below: 0 is the closed-folder bitmap
			// and 1 is the opened-folder bitmap, used for the selected node.
			this.treeViewFolders.ImageIndex = 0;
			this.treeViewFolders.SelectedImageIndex = 1;
			this.treeViewFolders.AfterSelect += new TreeViewEventHandler(this.treeViewFolders_AfterSelect);
			//
			// imageList
			//
			this.imageList.ImageSize = new Size(16, 16);
			// The order of these three adds fixes the image indexes: closed folder 0, opened
			// folder 1, document 2.
			this.imageList.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.TimeManagement.ClosedFolder.bmp")));
			this.imageList.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.TimeManagement.OpenedFolder.bmp")));
			this.imageList.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.TimeManagement.Document.bmp")));
			//
			// listViewFiles
			//
			this.listViewFiles.LargeImageList = this.imageList;
			this.listViewFiles.SmallImageList = this.imageList;
			this.listViewFiles.View = View.List;
			//
			// panelImportType
			//
			this.panelImportType.BackColor = System.Drawing.Color.White;
			// The cancel button and the label sit inside panelImportType, which is itself parented
			// to panelImport further down.
			this.cancelButton.Parent = this.panelImportType;
			this.labelLocation.Parent = this.panelImportType;
			this.labelLocation.Text = "Location:";
			//
			// cancelButton
			//
			this.cancelButton.Click += new System.EventHandler(this.buttonCancel_Click);
			//
			// panelImport
			//
			this.panelImportType.Parent = this.panelImport;
			this.treeViewFolders.Parent = this.panelImport;
			this.listViewFiles.Parent = this.panelImport;
			this.panelImport.BackColor = SystemColors.Control;
			this.panelImport.MouseDown += new MouseEventHandler(this.panelImport_MouseDown);
			this.panelImport.MouseUp += new MouseEventHandler(this.panelImport_MouseUp);
			this.panelImport.MouseMove += new MouseEventHandler(this.panelImport_MouseMove);
			this.panelImport.Parent = this;
			//
			// mainMenu
			//
			this.Menu = mainMenu;
			//
			// ImportCvsForm
			//
			this.Closing += new CancelEventHandler(ImportCsvForm_Closing);
			this.Closed += new EventHandler(ImportCsvForm_Closed);
			this.Activated += new EventHandler(ImportCsvForm_Activated);
		}
		
		protected override void Dispose(bool disposing)
		{
			this.treeViewFolders.Dispose();
			this.listViewFiles.Dispose();
			this.panelImportType.Dispose();
			this.labelLocation.Dispose();
			this.cancelButton.Dispose();
			this.panelImport.Dispose();
			this.inputPanel.Dispose();
			
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.Text = "ImportCvsForm";
		}		
		
		/// <summary>
		/// Exceptions from Quit are swallowed, so a failed quit shows no message.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			try
			{
				mediator.Quit();
			}
			catch (Exception)
			{}
		}
		
		private void treeViewFolders_AfterSelect(object sender, TreeViewEventArgs e)
		{
			try
			{
				mediator.SetCurrentFolder();
			}
			catch (Exception error)
			{
				// The cancel button is hidden while the error box is open and shown again once it
				// returns.
				cancelButton.Visible = false;
				ErrorMessageBox.Show(error);
				cancelButton.Visible = true;
			}
		}
		
		private void ImportCsvForm_Activated(object sender, EventArgs e)
		{
			try
			{
				mediator.Activate();
			}
			catch (Exception error)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(error);
				cancelButton.Visible = true;
			}
		}
		
		/// <summary>
		/// Runs after the form has closed and brings the parent form forward; any failure is
		/// ignored.
		/// </summary>
		private void ImportCsvForm_Closed(object sender, EventArgs e)
		{
			try
			{
				mediator.BringParentFormToFront();
			}
			catch (Exception)
			{}
		}
		
		private void ImportCsvForm_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// Closing the form is what triggers the import.
				mediator.ImportAndQuit();
			}
			catch (Exception error)
			{
				// Cancelling the close keeps the form open after a failed import, so the user sees
				// the error and can try again.
				e.Cancel = true;
				cancelButton.Visible = false;
				ErrorMessageBox.Show(error);
				cancelButton.Visible = true;
			}
		}
		
		private void panelImport_MouseUp(object sender, MouseEventArgs e)
		{
			try
			{
				mediator.MouseUp();
			}
			catch (Exception error)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(error);
				cancelButton.Visible = true;
			}
		}
		
		private void panelImport_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				mediator.MouseDown();
			}
			catch (Exception error)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(error);
				cancelButton.Visible = true;
			}
		}
		
		/// <summary>
		/// Of the three mouse handlers, only MouseMove passes its event args to the mediator;
		/// MouseDown and MouseUp pass nothing.
		/// </summary>
		private void panelImport_MouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				mediator.MouseMove(e);
			}
			catch (Exception error)
			{
				cancelButton.Visible = false;
				ErrorMessageBox.Show(error);
				cancelButton.Visible = true;
			}
		}
	}
}
