/*
 * Provides a two-half toggle that switches between FindType.Description and FindType.Amount when
 * the user clicks the left or right half. Each mouse press sets the Type property, which stores
 * the choice, asks for a repaint and raises TypeChanged. OnPaint then draws both halves into an
 * offscreen bitmap, shading and labelling the selected half, and copies the result to the screen
 * in one step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI
{
	public class FindToolBox : Control
	{
		private const string FIND_DESCRIPTION = "D";
		private const string FIND_AMOUNT = "A";

		/// <summary>
		/// Created on the first paint at the client size and reused afterwards; it is not recreated
		/// if the control is resized.
		/// </summary>
		private Bitmap bmpOffscreen;
		private FindType type;

		private EventHandler typeChanged;
		public event EventHandler TypeChanged
		{
			add
			{
				typeChanged += value;
			}

			remove
			{
				typeChanged -= value;
			}
		}

		public FindToolBox()
		{
			this.Size = new Size(41, 20);
			type = FindType.Description;
		}

		public FindType Type
		{
			get
			{
				return type;
			}

			set
			{
				type = value;
				this.Invalidate();

				// Raised on every assignment, even when the value is unchanged; OnMouseDown checks
				// first to avoid needless raises.
				if (typeChanged != null)
					typeChanged(this, EventArgs.Empty);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (bmpOffscreen != null)
				bmpOffscreen.Dispose();

			base.Dispose(disposing);
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			if (bmpOffscreen == null)
				bmpOffscreen = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);

			Graphics gReal = e.Graphics;
			Graphics g = Graphics.FromImage(bmpOffscreen);

			// Clear Background
			g.Clear(this.BackColor);

			SolidBrush brush;

			Rectangle rect = this.ClientRectangle;
			// With the default width of 41, each half is 20 wide, so the right half starts at
			// x=20.
			rect.Width = rect.Width / 2;
			
			if (type == FindType.Description)
				brush = new SolidBrush(Color.Gray);
			else
				brush = new SolidBrush(this.Parent.BackColor);

			g.FillRectangle(brush, rect);
			brush.Dispose();

			rect.X = rect.Width;
			if (type == FindType.Amount)
				brush = new SolidBrush(Color.Gray);
			else
				brush = new SolidBrush(this.Parent.BackColor);

			g.FillRectangle(brush, rect);
			brush.Dispose();

			rect = this.ClientRectangle;
			rect.Width -= 1;
			rect.Height -= 1;
			Pen pen = new Pen(Color.Black);
			g.DrawRectangle(pen, rect);
			// The divider sits at (41-1)/2 = 20, in line with where the right half starts.
			g.DrawLine(pen, rect.Width / 2, 0, rect.Width / 2, rect.Height);
			pen.Dispose();

			Font font = new Font("Microsoft Sans Serif", (float) 8.25, System.Drawing.FontStyle.Bold);
			SizeF size = g.MeasureString(FIND_DESCRIPTION, font);
			if (type == FindType.Description)
				brush = new SolidBrush(Color.White);
			else
				brush = new SolidBrush(Color.Black);
			g.DrawString(FIND_DESCRIPTION, font, brush, rect.Width / 4 - size.Width / 2 + 1,
				rect.Height / 2 - size.Height / 2 + 1);
			brush.Dispose();

			size = g.MeasureString(FIND_AMOUNT, font);
			if (type == FindType.Amount)
				brush = new SolidBrush(Color.White);
			else
				brush = new SolidBrush(Color.Black);
			g.DrawString(FIND_AMOUNT, font, brush,
				rect.Width * 3 / 4 - size.Width / 2 + 1,
				rect.Height / 2 - size.Height / 2 + 1);
			brush.Dispose();
			font.Dispose();

			gReal.DrawImage(bmpOffscreen, 0, 0);

			g.Dispose();

			base.OnPaint (e);
		}

		/// <summary>
		/// Left empty because OnPaint clears and fills the whole bitmap itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Do not paint background, only foreground
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A click exactly at Width/2 goes to the Amount half; with width 41, x=20 and beyond
			// select Amount.
			if (e.X < this.Width / 2)
			{
				if (type != FindType.Description)
				{
					this.Type = FindType.Description;
				}
			}
			else
			{
				if (type != FindType.Amount)
				{
					this.Type = FindType.Amount;
				}
			}

		}
	}
}
