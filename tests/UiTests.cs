/*
 * Tests check three shared UI pieces: how a screen rectangle is classified and compared, how an
 * image button paints after a resize, and how a form is limited to one live instance guard.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LORVORIX.MPE.UI;
using Xunit;
using Screen = LORVORIX.MPE.UI.Screen;
using ScreenOrientation = LORVORIX.MPE.UI.ScreenOrientation;

namespace LORVORIX.MPE.Tests
{
    // What the shared UI pieces decide for the forms.
    public class UiTests
    {
        [Fact]
        public void ScreensAreSmallUpToQuarterVgaAndLandscapeWhenWiderThanHigh()
        {
            // A 240 by 320 screen counts as small and portrait, while 480 by 640 counts as large;
            // orientation follows which side is longer.
            Screen portrait = new Screen(new Rectangle(0, 0, 240, 320));
            Screen landscape = new Screen(new Rectangle(0, 0, 320, 240));
            Screen square = new Screen(new Rectangle(0, 0, 240, 240));
            Screen vga = new Screen(new Rectangle(0, 0, 480, 640));
            Assert.Equal(ScreenSize.Small, portrait.Size);
            Assert.Equal(ScreenOrientation.Portrait, portrait.Orientation);
            Assert.Equal(ScreenOrientation.Landscape, landscape.Orientation);
            Assert.True(square.IsSquare && !portrait.IsSquare);
            Assert.Equal(ScreenSize.Large, vga.Size);
            // A form lays itself out again only when the screen changed.
            Assert.Equal(portrait, new Screen(new Rectangle(0, 0, 240, 320)));
            Assert.NotEqual(portrait, landscape);
        }

        [Fact]
        public void AnImageButtonResizedAfterItsFirstPaintPaintsAllOfItsNewSize()
        {
            using (Form form = new Form())
            {
                form.BackColor = Color.Red;
                ImageButton button = new ImageButton();
                button.Bounds = new Rectangle(0, 0, 10, 10);
                form.Controls.Add(button);
                // The new bitmap starts transparent, so pixel (25, 25), outside the first 10 by 10
                // draw, can only turn red through the second draw at the new size.
                Bitmap bitmap = new Bitmap(30, 30);
                button.DrawToBitmap(bitmap, new Rectangle(0, 0, 10, 10));
                button.Size = new Size(30, 30);
                button.DrawToBitmap(bitmap, new Rectangle(0, 0, 30, 30));
                // Red is the form's back colour, so the resized button must paint its whole new
                // area.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(25, 25).ToArgb());
            }
        }

        [Fact]
        public void ASecondInstanceOfAProgramIsRefusedUntilTheFirstEnds()
        {
            using (Form form = new Form())
            {
                OneInstance first = new OneInstance(form);
                // While the first guard for the form is alive, a second one throws
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => new OneInstance(form));
                first.Dispose();
                // Disposing the first guard frees the form, so a new guard can be created.
                new OneInstance(form).Dispose();
            }
        }
    }
}
