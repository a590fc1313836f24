using System.Drawing;
using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI
{
	public enum ScreenSize
	{
		Small,
		Large
	}

	public enum ScreenOrientation
	{
		Portrait,
		Landscape
	}

	// The screen that the forms lay themselves out on: a change of resolution or orientation gives a screen that is not Equal to the last one.
	public class Screen
	{
		private Rectangle bounds;

		public Screen(Rectangle bounds)
		{
			this.bounds = bounds;
		}

		public static Screen Current
		{
			// Builds a new Screen on each read, so compare screens with Equals, not ==.
			get { return new Screen(System.Windows.Forms.Screen.PrimaryScreen.Bounds); }
		}

		public Rectangle Bounds
		{
			get { return bounds; }
		}

		// QVGA (240x320, 320x240, 240x240) and smaller are small screens.
		public ScreenSize Size
		{
			get
			{
				if (bounds.Width <= 320 && bounds.Height <= 320)
				{
					return ScreenSize.Small;
				}
				return ScreenSize.Large;
			}
		}

		public ScreenOrientation Orientation
		{
			get
			{
				// A square screen reports Portrait; use IsSquare to tell it apart.
				if (bounds.Width > bounds.Height)
				{
					return ScreenOrientation.Landscape;
				}
				return ScreenOrientation.Portrait;
			}
		}

		public bool IsSquare
		{
			get { return bounds.Width == bounds.Height; }
		}

		// The height of the soft key bar that the soft input panel covers: a desktop screen has none.
		public int Offset
		{
			get { return 0; }
		}

		public Rectangle GetVisibleDesktop(InputPanel inputPanel)
		{
			// Depends on the input panel's state, not on this screen's bounds.
			return inputPanel.VisibleDesktop;
		}

		public override bool Equals(object obj)
		{
			Screen screen = obj as Screen;
			// Equal only when the bounds match exactly, origin included.
			return screen != null && screen.bounds.Equals(bounds);
		}

		public override int GetHashCode()
		{
			return bounds.GetHashCode();
		}
	}
}
