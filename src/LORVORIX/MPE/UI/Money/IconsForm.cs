/*
 * Shows each bundled account icon in a large-icon list and records which one the user taps. The
 * constructor loads embedded bitmaps numbered from 1 into an image list, and each list item refers
 * to its image by a zero-based index, so a selection maps back to a one-based icon id. Tapping an
 * icon or the cancel button sets the id and closes the form, and the caller reads IconId
 * afterwards. The controls are laid out again on activation only when the screen has changed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

namespace LORVORIX.MPE.UI.Money
{
	/// <summary>
	/// Lets the user choose one of the account icons; IconId is -1 when none was chosen.
	/// </summary>
	public class IconsForm : Form
	{
		private System.Windows.Forms.ListView listViewIcons;
		private System.Windows.Forms.ImageList imageListIcons;
		private CancelButton cancelButton;
		private System.Windows.Forms.MainMenu mainMenu;
		private Form parentForm;
		private Screen currentScreen;
		private int iconId;

		public IconsForm(Form parentForm)
		{
			this.InitializeComponents();

			this.parentForm = parentForm;
			this.iconId = -1;

			// Resource names run from 1 to NUMBER_OF_ICONS, while image-list indexes start at 0,
			// hence i - 1 for each item's image.
			for (int i = 1; i <= LORVORIX.MPE.UI.Money.Icons.Icons.NUMBER_OF_ICONS; i++)
			{
				this.imageListIcons.Images.Add(new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(
					"LORVORIX.MPE.UI.Money.Icons." + i + ".bmp")));
				this.listViewIcons.Items.Add(new ListViewItem("", i - 1));
			}
		}

		public int IconId
		{
			get
			{
				return this.iconId;
			}
		}

		protected override void Dispose(bool disposing)
		{
			this.listViewIcons.Dispose();
			this.imageListIcons.Dispose();
			this.cancelButton.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponents()
		{
			this.listViewIcons = new System.Windows.Forms.ListView();
			this.imageListIcons = new System.Windows.Forms.ImageList();
			this.cancelButton = new CancelButton();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.imageListIcons.ImageSize = new System.Drawing.Size(32, 32);
			this.listViewIcons.LargeImageList = this.imageListIcons;
			this.listViewIcons.View = System.Windows.Forms.View.LargeIcon;
			this.listViewIcons.SelectedIndexChanged += new EventHandler(listViewIcons_SelectedIndexChanged);
			this.cancelButton.Click += new EventHandler(cancelButton_Click);
			this.cancelButton.Parent = this;
			this.listViewIcons.Parent = this;
			this.Menu = this.mainMenu;
			this.Closed += new EventHandler(IconsForm_Closed);
			this.Activated += new EventHandler(IconsForm_Activated);
		}

		private void IconsForm_Activated(object sender, EventArgs e)
		{
			Screen screen = Screen.Current;

			// Skips the layout when the screen is the same one the form was last laid out for.
			if (this.currentScreen == null || !this.currentScreen.Equals(screen))
			{
				this.currentScreen = screen;

				// The cancel button sits in the top-right corner, so on a screen 240 wide it
				// starts at x 216. The list fills the width below the 24-pixel strip.
				this.cancelButton.Bounds = new Rectangle(screen.Bounds.Width - 24, 0, 21, 21);
				this.listViewIcons.Bounds = new Rectangle(0, 24, screen.Bounds.Width, this.ClientSize.Height - 24);
			}
		}

		private void listViewIcons_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Acts only when exactly one item is selected, so events where the selection becomes
			// empty are ignored.
			if (this.listViewIcons.SelectedIndices.Count == 1)
			{
				// Converts the index back to the one-based id: the third item, index 2, gives
				// IconId 3.
				this.iconId = this.listViewIcons.SelectedIndices[0] + 1;
				this.Close();
			}
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.iconId = -1;
			this.Close();
		}

		private void IconsForm_Closed(object sender, EventArgs e)
		{
			// Exceptions from raising the parent are swallowed, so they cannot surface from the
			// Closed event.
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
