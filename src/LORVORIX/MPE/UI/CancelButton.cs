/*
 * Custom 20-by-20 control that draws one of two embedded bitmaps and shows the pressed image while
 * the mouse button is down. Each paint renders into a cached off-screen bitmap, makes the image's
 * top-left pixel color transparent, and copies the result to the screen in one call. Pressing and
 * releasing only toggle the pushed flag and invalidate, so all drawing happens in OnPaint.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI {
	public class CancelButton : Control {
		private Image closeUpImage;
		private Image closeDownImage;
		private bool pushed;
		private Bitmap bmpOffscreen;

		public CancelButton() {
			this.pushed = false;
			this.Size = new Size(20, 20);
			this.closeUpImage = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.CloseUp.bmp"));
			this.closeDownImage = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LORVORIX.MPE.UI.CloseDown.bmp"));
		}

		protected override void OnPaint(PaintEventArgs e) {
			// The buffer is created once, at the client size seen on the first paint, and is
			// reused after that without being resized.
			if (this.bmpOffscreen == null) {
				this.bmpOffscreen = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
			}

            Graphics g = Graphics.FromImage(this.bmpOffscreen);

            g.Clear(this.BackColor);

			Image image;
			if (this.pushed) {
				image = this.closeDownImage;
			} else {
				image = this.closeUpImage;
			}

			ImageAttributes ia = new ImageAttributes();
			// Passing the same color as both the low and high key makes exactly that one color
			// transparent.
			ia.SetColorKey(this.BackgroundImageColor(image), this.BackgroundImageColor(image));
											
			// Copies the image's top-left 21-by-21 pixels to offset 2,2 of the buffer; whatever
			// falls past the buffer's edge is cut off.
			g.DrawImage(image, new Rectangle(2, 2, 21, 21), 0, 0, 21, 21, GraphicsUnit.Pixel, ia);						
			ia.Dispose();

			// The finished frame is copied to the screen in a single draw.
			e.Graphics.DrawImage(this.bmpOffscreen, 0, 0);

            base.OnPaint(e);

            g.Dispose();
		}

		protected override void Dispose(bool disposing) {
			this.closeUpImage.Dispose();
			this.closeDownImage.Dispose();
			if (this.bmpOffscreen != null) this.bmpOffscreen.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Only the flag changes here; Invalidate triggers the repaint with the pressed image.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e) {
			this.pushed = true;
			this.Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			this.pushed = false;
			this.Invalidate();
		}

		/// <summary>
		/// Reads the top-left pixel through a temporary Bitmap copy and then disposes it; it is
		/// called twice per paint, making a new copy each time.
		/// </summary>
		private Color BackgroundImageColor(Image image) {
			Bitmap b = new Bitmap(image);
			Color c = b.GetPixel(0, 0);
			b.Dispose();
			return c;
		}

	}
}
