/*
 * Runs the CSV import form. Init lays out, builds the folder tree from the root down to the
 * current directory and lists that folder's files; SetCurrentFolder refreshes the list for the
 * selected node, whose Tag holds its full path. ImportAndQuit, called while the form closes,
 * imports the one selected file and then notifies the entry observers; Quit sets a flag so that
 * close imports nothing. MouseDown, MouseMove and MouseUp drag the splitter.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.DataMapper;

namespace LORVORIX.MPE.UI.TimeManagement
{
	// The folders of the device in a tree, the CSV files of the selected folder in a list: the selected file is
	// imported when the form closes. The space between the tree and the list moves with the stylus.
	public class ImportCsvMediator
	{
		private Form formImportCsv;
		private Form parentForm;
		private TreeView treeViewFolders;
		private ListView listViewFiles;
		private CancelButton cancelButton;
		private Label labelLocation;
		private Panel panelImportType;
		private InputPanel inputPanel;
		private Panel panelImport;

		private bool dontImport = false;
		private bool splitting = false;
		/// <summary>
		/// -1 means not placed yet; Activate then puts it half way down.
		/// </summary>
		private int splitterTop = -1;
		private Screen currentScreen;

		public ImportCsvMediator()
		{
		}

		public void Init()
		{
			Activate();

			// From the root down to the current folder.
			string folder = Directory.GetCurrentDirectory();
			string root = Path.GetPathRoot(folder);
			TreeNode node = new TreeNode(root);
			node.Tag = root;
			treeViewFolders.Nodes.Add(node);
			// For a folder of root plus A and B, the loop loads the root's subfolders and steps
			// into A, then into B. A name that matches nothing leaves the walk where it is. When
			// the folder is the root itself the only name is empty and the root stays selected.
			string[] names = folder.Substring(root.Length).Split(Path.DirectorySeparatorChar);
			for (int i = 0; i < names.Length; i++)
			{
				LoadFolders(node);
				for (int j = 0; j < node.Nodes.Count; j++)
				{
					if (node.Nodes[j].Text == names[i])
					{
						node.Expand();
						node = node.Nodes[j];
						break;
					}
				}
			}
			treeViewFolders.SelectedNode = node;
			SetCurrentFolder();
		}

		public void SetCurrentFolder()
		{
			TreeNode node = treeViewFolders.SelectedNode;
			// Loading first means a folder's subfolders appear the first time it is selected.
			LoadFolders(node);
			node.Expand();

			listViewFiles.Items.Clear();
			string[] files = Directory.GetFiles((string)node.Tag, "*.csv");
			Array.Sort(files);
			for (int i = 0; i < files.Length; i++)
			{
				ListViewItem item = new ListViewItem(Path.GetFileName(files[i]));
				item.ImageIndex = 2;
				listViewFiles.Items.Add(item);
			}
		}

		public void ImportAndQuit()
		{
			// Without exactly one selected file nothing is imported and the form just closes.
			if (!dontImport && listViewFiles.SelectedIndices.Count == 1)
			{
				if (inputPanel.Enabled)
				{
					inputPanel.Enabled = false;
				}

				Cursor.Current = Cursors.WaitCursor;
				try
				{
					EntryMapper.ImportCsv(Path.Combine((string)treeViewFolders.SelectedNode.Tag,
						listViewFiles.Items[listViewFiles.SelectedIndices[0]].Text));
				}
				finally
				{
					Cursor.Current = Cursors.Default;
					// Insert(null) is sent in the finally block, so observers are told even when
					// the import fails part way.
					EntryNotifier.Insert(null);
				}
			}
		}

		public void Quit()
		{
			dontImport = true;
			if (inputPanel.Enabled)
			{
				inputPanel.Enabled = false;
			}
			formImportCsv.Close();
		}

		public void Activate()
		{
			Screen newScreen = Screen.Current;
			if (currentScreen == null || !currentScreen.Equals(newScreen))
			{
				Rectangle visibleDesktop = newScreen.GetVisibleDesktop(inputPanel);
				panelImport.Bounds = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 1);
				panelImportType.Bounds = new Rectangle(0, 0, visibleDesktop.Width, 24);
				labelLocation.Bounds = new Rectangle(4, 4, 70, 16);
				cancelButton.Bounds = new Rectangle(visibleDesktop.Width - 24, 0, 21, 21);
				// The splitter is placed only once, so a position the user dragged survives a
				// change of screen: with a visible height of 268 it starts at 24 + 244 / 2 = 146.
				if (splitterTop == -1)
				{
					splitterTop = 24 + (visibleDesktop.Height - 24) / 2;
				}
				SetSplitter(splitterTop);
				currentScreen = newScreen;
			}
		}

		public void BringParentFormToFront()
		{
			parentForm.BringToFront();
		}

		public void MouseDown()
		{
			splitting = true;
		}

		public void MouseUp()
		{
			splitting = false;
		}

		public void MouseMove(MouseEventArgs e)
		{
			// The bounds keep both the tree and the list at least 22 pixels high.
			if (splitting && e.Y > 48 && e.Y < panelImport.Height - 24)
			{
				SetSplitter(e.Y);
			}
		}

		public void RegisterFormImportCsv(Form formImportCsv)
		{
			this.formImportCsv = formImportCsv;
		}

		public void RegisterParentForm(Form parentForm)
		{
			this.parentForm = parentForm;
		}

		public void RegisterTreeViewFolders(TreeView treeViewFolders)
		{
			this.treeViewFolders = treeViewFolders;
		}

		public void RegisterListViewFiles(ListView listViewFiles)
		{
			this.listViewFiles = listViewFiles;
		}

		public void RegisterCancelButton(CancelButton cancelButton)
		{
			this.cancelButton = cancelButton;
		}

		public void RegisterLabelLocation(Label labelLocation)
		{
			this.labelLocation = labelLocation;
		}

		public void RegisterPanelImportType(Panel panelImportType)
		{
			this.panelImportType = panelImportType;
		}

		public void RegisterInputPanel(InputPanel inputPanel)
		{
			this.inputPanel = inputPanel;
		}

		public void RegisterPanelImport(Panel panelImport)
		{
			this.panelImport = panelImport;
		}

		// The subfolders of a folder, read once.
		private void LoadFolders(TreeNode node)
		{
			// A folder with no subfolders is read again each time it is selected.
			if (node.Nodes.Count == 0)
			{
				string[] folders = Directory.GetDirectories((string)node.Tag);
				Array.Sort(folders);
				for (int i = 0; i < folders.Length; i++)
				{
					TreeNode child = new TreeNode(Path.GetFileName(folders[i]));
					child.Tag = folders[i];
					node.Nodes.Add(child);
				}
			}
		}

		private void SetSplitter(int top)
		{
			splitterTop = top;
			// The tree ends 2 pixels above top and the list starts 2 below it, leaving a 4-pixel
			// gap between them.
			treeViewFolders.Bounds = new Rectangle(0, 24, panelImport.Width, top - 26);
			listViewFiles.Bounds = new Rectangle(0, top + 2, panelImport.Width, panelImport.Height - top - 2);
		}
	}
}
