/*
 * A control that clears to BackColor and draws Icon unscaled at its top-left corner; Dispose also
 * disposes the assigned image.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI
{
	public class IconButton : Control
	{
		private Image icon;
		
		public IconButton()
		{
		}
		
		public Image Icon
		{
			get 
			{
				return this.icon;
			}
			set 
			{
				this.icon = value;
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (this.icon != null)
			{
				this.icon.Dispose();
			}
			
			base.Dispose(disposing);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			
			graphics.Clear(this.BackColor);
			
			if (this.icon != null)
			{
				graphics.DrawImage(this.icon, 0, 0);
			}
			
			base.OnPaint(e);
		}
	}
}
