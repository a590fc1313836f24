/*
 * An image button that draws Image centered over the parent's background color. The color of the
 * image's top-left pixel is keyed out, and a black frame shows while the mouse is held down.
 * Painting goes through an off-screen bitmap that is reused until the client size changes.
 * OnPaintBackground is empty, so the only drawing is the off-screen copy. Dispose disposes the
 * assigned image as well as the bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI
{
	public class ImageButton : Control
	{
		private Image image;
		private bool mouseDown;
		private Bitmap bmpOffscreen;

		public Image Image
		{
			get 
			{
				return this.image;
			}
			set 
			{
				this.image = value;
			}
		}

        public ImageButton() {}

		protected override void Dispose(bool disposing)
		{
			if (this.image != null)
			{
				this.image.Dispose();
			}
			if (this.bmpOffscreen != null)
			{
				this.bmpOffscreen.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.bmpOffscreen == null || this.bmpOffscreen.Size != this.ClientSize) 
			{
				if (this.bmpOffscreen != null)
				{
					this.bmpOffscreen.Dispose();
				}
				this.bmpOffscreen = new Bitmap(this.ClientSize.Width , this.ClientSize.Height );
			}
			
			Pen pen;

			Graphics graphics = Graphics.FromImage(this.bmpOffscreen);

			graphics.Clear(this.BackColor);
			// Requires a parent; filling with the parent's color makes the control's area blend
			// in.
			SolidBrush backBrush = new SolidBrush(this.Parent.BackColor);
			graphics.FillRectangle(backBrush, this.ClientRectangle);

			if (this.image != null)
			{
				// Centers the image: a 40-pixel-wide control with a 32-pixel image gives x = 4.
				int x = (this.Width - this.image.Width) / 2;
				int y = (this.Height - this.image.Height) / 2;
				Rectangle rectangle = new Rectangle(x, y, this.image.Width, this.image.Height);

				ImageAttributes attributes = new ImageAttributes();
				// Using the same low and high key color makes only that exact color transparent.
				attributes.SetColorKey(this.BackgroundImageColor(this.image), this.BackgroundImageColor(this.image));
				graphics.DrawImage(this.image, rectangle, 0, 0, this.image.Width, this.image.Height, GraphicsUnit.Pixel, attributes);
				attributes.Dispose();
			}
			
			if (this.mouseDown)
			{
				Rectangle rectangle = this.ClientRectangle;
				// Shrinking by one keeps the right and bottom edges of the frame inside the
				// control.
				rectangle.Width -= 1;
				rectangle.Height -= 1;
				pen = new Pen(Color.Black);
				graphics.DrawRectangle(pen, rectangle);
				pen.Dispose();
			}

			e.Graphics.DrawImage(this.bmpOffscreen, 0, 0);
			graphics.Dispose();
			backBrush.Dispose();

			base.OnPaint(e);
		}

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.mouseDown = true;
			base.Invalidate();
		}
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.mouseDown = false;
			base.Invalidate();
		}

		private Color BackgroundImageColor(Image image)
		{
			// A bitmap copy is made on each call so GetPixel can read the corner color.
			Bitmap bitmap = new Bitmap(image);
			Color color = bitmap.GetPixel(0, 0);
			bitmap.Dispose();
			return color;
		}
	}
}
