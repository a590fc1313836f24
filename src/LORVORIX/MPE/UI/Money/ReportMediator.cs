/*
 * Holds a report form's controls and acts on them. Init shows the HTML and presets the save
 * dialog, GotFocus fits the viewer to the visible desktop, SaveAs writes the displayed HTML to a
 * file, and Close hides the soft keyboard and brings the parent form to the front.
 */
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using Microsoft.WindowsCE.Forms;

namespace LORVORIX.MPE.UI.Money
{
    public class ReportMediator
    {
        private Form formReport;
        private Form parentForm;
        private HtmlViewer htmlViewerReport;
        private InputPanel inputPanel;
        private SaveFileDialog saveFileDialog;
        /// <summary>
        /// Set only while Close turns off the input panel, so that the resize path from
        /// EnabledChanged to GotFocus skips a form that is closing.
        /// </summary>
        private bool dontUpdateInputPanel = false;

        private Screen currentScreen;

        public ReportMediator()
        {
        }

        public void Init(string content)
        {
            this.Activate();
            // Presets the dialog with "report1" as the file name and a filter for .htm files.
            this.saveFileDialog.FileName = "report1";
            this.saveFileDialog.Filter = "Html file (*.htm)| *.htm";
            this.htmlViewerReport.DisplayText(content);
        }

        public void Close()
        {
            if (this.inputPanel.Enabled)
            {
                this.dontUpdateInputPanel = true;
                this.inputPanel.Enabled = false;
                this.dontUpdateInputPanel = false;
            }
            this.parentForm.BringToFront();
        }

        public void SaveAs()
        {
            if (this.saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // With false passed as the append argument, an existing file is overwritten; the
                // finally block closes the writer even if the write throws.
                StreamWriter streamWriter = new StreamWriter(this.saveFileDialog.FileName, false);
                try
                {
                    streamWriter.Write(this.htmlViewerReport.HtmlString);
                }
                finally
                {
                    streamWriter.Close();
                }
            }
        }

        public void Activate()
        {
            this.currentScreen = Screen.Current;
        }

        public void GotFocus()
        {
            if (!this.dontUpdateInputPanel)
            {
                // Visible desktop
                Screen screen = Screen.Current;
                // Asks for the area left visible by the soft keyboard, which shrinks while it is
                // shown.
                Rectangle visibleDesktop = screen.GetVisibleDesktop(this.inputPanel);
                int offset = screen.Offset;
                // The origin is reset to 0,0 so the viewer fills the form from its top-left
                // corner; the height is extended by 2 pixels plus the screen's Offset.
                visibleDesktop = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 2 + offset);


                // HTML viewer
                this.htmlViewerReport.Bounds = visibleDesktop;
                // Sets both the managed bounds and the native HTML control's size, so the two stay
                // the same.
                this.htmlViewerReport.ResizeHTMLControl(visibleDesktop);
            }
        }

        public void RegisterFormReport(Form formReport)
        {
            this.formReport = formReport;
        }

        public void RegisterParentForm(Form parentForm)
        {
            this.parentForm = parentForm;
        }

        public void RegisterHtmlViewerReport(HtmlViewer htmlViewerReport)
        {
            this.htmlViewerReport = htmlViewerReport;
        }

        public void RegisterInputPanel(InputPanel inputPanel)
        {
            this.inputPanel = inputPanel;
        }

        public void RegisterSaveFileDialog(SaveFileDialog saveFileDialog)
        {
            this.saveFileDialog = saveFileDialog;
        }
    }
}
