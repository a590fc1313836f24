// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the soft keyboard (SIP) of a Pocket PC.
// A desktop has no soft keyboard: it is never shown, and the visible desktop is the primary screen's working area
// less the menu bar, as a full-screen form with a menu has it on a Pocket PC.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        private bool enabled;

        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    if (EnabledChanged != null)
                    {
                        EnabledChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public Rectangle VisibleDesktop
        {
            get
            {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                return new Rectangle(area.X, area.Y, area.Width, area.Height - SystemInformation.MenuHeight);
            }
        }

        public void Dispose()
        {
        }
    }
}
