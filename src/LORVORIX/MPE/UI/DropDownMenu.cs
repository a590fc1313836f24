/*
 * A text-and-arrow button that opens a context menu of string items and shows the chosen item's
 * text. OnMouseUp opens the menu below the control. OnMenuPopup checks the selected entry, and
 * OnMenuClick records the pick and raises SelectedIndexChanged. Each paint resizes the control to
 * fit its truncated text, draws into a cached off-screen bitmap and copies that to the screen. The
 * brushes, pen and bitmap are created lazily during paint and released in Dispose. With right
 * alignment, the X given to Location is kept as the right edge.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI
{
	public class DropDownMenu : Control
	{
		private class Const
		{
			/// <summary>
			/// An 8 by 4 pixel arrow; its width is reserved both in the truncation budget and in
			/// the control's width.
			/// </summary>
			public static Size DropArrowSize = new Size(8, 4);
		}
		private EventHandler selectedIndexChanged;
		/// <summary>
		/// The Synchronized accessors lock on the instance while the delegate is combined or
		/// removed.
		/// </summary>
		public event EventHandler SelectedIndexChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				this.selectedIndexChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove 
			{
				this.selectedIndexChanged -= value;
			}
		}
		private Bitmap bmp;
		private Graphics graphics;
		private SolidBrush brushFore;
		private SolidBrush brushDisabled;
		private SolidBrush brushFrame;
		private Pen penFrame;
		/// <summary>
		/// The three vertices of the down arrow, recomputed only when the bitmap is recreated at a
		/// new size.
		/// </summary>
		private Point[] arrowPoints = new Point[3];
		private ContextMenu itemMenu;
		
		private string label;
		private AlignStyle align;
		private int selectedIndex;
		private bool mouseDown;
		private int maxLength;
		/// <summary>
		/// The X last passed to Location; under right alignment OnPaint treats it as the right edge
		/// to anchor to.
		/// </summary>
		private int x;
		
		public DropDownMenu()
		{
			this.BackColor = SystemColors.Control;
			this.Font = new Font(this.Font.Name, 8, FontStyle.Bold);
			base.Height = 22;
			
			this.itemMenu = new ContextMenu();
			this.itemMenu.Popup += new EventHandler(OnMenuPopup);
			
			this.label = "Show";
			this.align = AlignStyle.Left;
			// -1 means no item is selected; Text is then empty and no menu entry is checked.
			this.selectedIndex = -1;
			// Pixel budget for the whole control; OnPaint subtracts the arrow width and 10,
			// leaving 32 pixels of text by default.
			this.maxLength = 50;
		}
		
		public void AddItem(string item)
		{
			MenuItem menuItem = new MenuItem();
			menuItem.Text = item;
			menuItem.Click += new EventHandler(OnMenuClick);
			this.itemMenu.MenuItems.Add(menuItem);
		}
		
		public void ClearItems()
		{
			this.itemMenu.MenuItems.Clear();
			this.selectedIndex = -1;
			base.Text = "";
		}

        public bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                // The repaint switches between the ForeColor brush and the gray disabled brush.
                base.Invalidate();
            }
        }

        public new Point Location 
		{
			get 
			{
				// Returns the stored anchor X rather than the shifted base X, so a right-aligned
				// control reports the X it was given.
				return new Point(this.x, base.Location.Y);
			}
			set 
			{
				this.x = value.X;
				base.Location = value;
			}
		}

        public new Rectangle Bounds
        {
            get
            {
                return base.Bounds;
            }
        }

        public new Size Size
        {
            get
            {
                return base.Size;
            }
        }

        public new int Width 
		{
			get
			{
				return base.Width;
			}
		}

        public new int Height
        {
            get
            {
                return base.Height;
            }
        }
		
		public string Label
		{
			get 
			{
				return this.label;
			}
			set 
			{
				this.label = value;
			}
		}
		
		public AlignStyle Align
		{
			get 
			{
				return this.align;
			}
			set 
			{
				this.align = value;
			}
		}
		
		public int SelectedIndex
		{
			get 
			{
				return this.selectedIndex;
			}
			set 
			{
				// An out-of-range index throws from the menu collection before selectedIndex
				// changes; setting the same index raises the event again.
				base.Text = this.itemMenu.MenuItems[value].Text;
				this.selectedIndex = value;
				if (this.selectedIndexChanged != null)
				{
					this.selectedIndexChanged(this, EventArgs.Empty);
				}
			}
		}

        public new String Text
        {
            get 
            {
                return base.Text;
            }
        }
		
		public int MaxLength
		{
			get 
			{
				return maxLength;
			}
			set 
			{
				maxLength = value; 
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (this.bmp != null)
			{
				this.bmp.Dispose();
			}
			if (this.graphics != null)
			{
				this.graphics.Dispose();
			}
			if (this.brushFore != null)
			{
				this.brushFore.Dispose();
			}
			if (this.brushDisabled != null)
			{
				this.brushDisabled.Dispose();
			}
			if (this.brushFrame != null)
			{
				this.brushFrame.Dispose();
			}
			if (this.penFrame != null)
			{
				this.penFrame.Dispose();
			}
			base.Dispose(disposing);
		}
		
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			
			this.mouseDown = true;
			base.Invalidate();
		}
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Lets pending messages, such as the repaint queued by OnMouseDown, run before the
			// menu takes over.
			Application.DoEvents();

			base.OnMouseUp(e);
			
			if (this.mouseDown)
			{
				this.mouseDown = false;
				// While the menu is open the label is shown; Show returns after the menu closes,
				// then Text is rebuilt from selectedIndex, which OnMenuClick may have changed
				// meanwhile.
				base.Text = this.label;
				this.itemMenu.Show(this, new Point(0, this.Height - 1));
				if (this.selectedIndex == -1)
				{
					base.Text = "";
				}
				else
				{
					base.Text = this.itemMenu.MenuItems[this.selectedIndex].Text;
				}
			}
		}

        protected override void OnTextChanged(EventArgs e)
        {  
            base.OnTextChanged(e);

            base.Invalidate();
        }

		protected override void OnPaint(PaintEventArgs e)
		{
			// With the default MaxLength of 50, the text may use 50 - 8 - 10 = 32 pixels, ellipsis
			// included.
			string s = Truncate(e.Graphics, Font, Text, this.maxLength - DropDownMenu.Const.DropArrowSize.Width - 10);
            Size size = e.Graphics.MeasureString(s, Font).ToSize();
			
			// Width follows the text on every paint: 40 pixels of text give 40 + 8 + 14 = 62.
			base.Width = size.Width + DropDownMenu.Const.DropArrowSize.Width + 14;
			if (this.align == AlignStyle.Right)
			{
				// Keeps the right edge at the anchor: x = 200 and width 62 put the left edge at
				// 138.
				base.Location = new Point(this.x - base.Width, base.Location.Y);
			}
			
			// The width must be settled first, because the bitmap is sized from it.
			this.CreateMemoryBitmap();
			this.CreateGdiObjects();
			
			this.graphics.Clear(this.BackColor);
			this.graphics.DrawString(s, this.Font, this.Enabled ? this.brushFore : this.brushDisabled, 4, (this.Height - 1 - size.Height) / 2);
			this.graphics.FillPolygon(this.brushFrame, this.arrowPoints);
			if (this.mouseDown)
			{
				// The frame is drawn only while the button is held down.
				this.graphics.DrawRectangle(this.penFrame, 1, 0, this.Width - 2, this.Height - 2);
			}
			
			e.Graphics.DrawImage(this.bmp, 0, 0);
		}
		
		private void CreateMemoryBitmap()
		{
			// The bitmap and its Graphics are kept across paints and replaced only when the
			// control's size no longer matches.
			if (this.bmp == null || this.bmp.Width != this.Width || this.bmp.Height != this.Height)
			{
				if (this.bmp != null)
				{
					this.graphics.Dispose();
					this.bmp.Dispose();
				}
				this.bmp = new Bitmap(this.Width, this.Height);
				this.graphics = Graphics.FromImage(this.bmp);
				
				this.arrowPoints[0].X = this.Width - DropDownMenu.Const.DropArrowSize.Width - 4;
				// At Height 22 the arrow top is (22 - 4 + 1) / 2 = 9, giving points (W-12, 9),
				// (W-4, 9) and (W-8, 13).
				this.arrowPoints[0].Y = (this.Height - DropDownMenu.Const.DropArrowSize.Height + 1) / 2;
				this.arrowPoints[1].X = this.arrowPoints[0].X + DropDownMenu.Const.DropArrowSize.Width;
				this.arrowPoints[1].Y = this.arrowPoints[0].Y;
				this.arrowPoints[2].X = this.arrowPoints[0].X + DropDownMenu.Const.DropArrowSize.Width / 2;
				this.arrowPoints[2].Y = this.arrowPoints[0].Y + DropDownMenu.Const.DropArrowSize.Height;
			}
		}
		
		private void CreateGdiObjects()
		{
			if (this.brushFrame == null)
			{
				this.brushFrame = new SolidBrush(SystemColors.WindowFrame);
			}
			if (this.penFrame == null)
			{
				this.penFrame = new Pen(SystemColors.WindowFrame);
			}
			// The text brush is rebuilt whenever ForeColor differs from the cached brush color.
			if (this.brushFore == null || this.brushFore.Color != this.ForeColor)
			{
				if (this.brushFore != null)
				{
					this.brushFore.Dispose();
				}
				this.brushFore = new SolidBrush(this.ForeColor);
			}
			if (this.brushDisabled == null)
			{
				this.brushDisabled = new SolidBrush(SystemColors.GrayText);
			}
		}
		
		private void OnMenuClick(object sender, EventArgs e)
		{
			for (int i = 0; i < this.itemMenu.MenuItems.Count; i++)
			{
				// Finds the clicked entry's position by comparing each item with the sender.
				if (this.itemMenu.MenuItems[i].Equals(sender))
				{
					base.Text = this.itemMenu.MenuItems[i].Text;
					this.selectedIndex = i;
					if (this.selectedIndexChanged != null)
					{
						this.selectedIndexChanged(this, EventArgs.Empty);
					}
					break;
				}
			}
		}
		
		private void OnMenuPopup(object sender, EventArgs e)
		{
			for (int i = 0; i < this.itemMenu.MenuItems.Count; i++)
			{
				// Exactly the selected entry gets a check mark; with -1 none does.
				if (i == this.selectedIndex)
				{
					this.itemMenu.MenuItems[i].Checked = true;
				}
				else
				{
					this.itemMenu.MenuItems[i].Checked = false;
				}
			}
		}
		
		private string Truncate(Graphics g, Font font, string text, int maxLength)
		{
			string subString = text;
            // Drops one trailing character at a time until the text plus "..." fits. The ellipsis
            // is appended only if something was cut, so text that fits without "..." can still be
            // shortened; empty text stays empty.
            while (subString.Length > 0 && g.MeasureString(subString + "...", font).ToSize().Width > maxLength)
			{
				subString = subString.Substring(0, subString.Length - 1);
			}
			if (subString.Length != text.Length)
			{
				subString += "...";
			}
			return subString;
		}
	}
}
