/*
 * Drives a report screen. It shows HTML content in a registered viewer, lets the user save that
 * HTML to a file, sizes the viewer to the area the input panel leaves free, and raises the parent
 * form on close. Every Register method must run before Init, Close, SaveAs or GotFocus, because
 * those methods use the registered controls without null checks.
 */
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Microsoft.WindowsCE.Forms;
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class ReportMediator
	{
		private Form formReport;
		private Form parentForm;
		private HtmlViewer htmlViewerReport;
		private InputPanel inputPanel;
		private SaveFileDialog saveFileDialog;
		private bool dontUpdateInputPanel = false;
		private Screen currentScreen;

		public ReportMediator()
		{
		}

		public void Init(string content)
		{
			Activate();

			// Sets a default file name and a filter that limits the save dialog to .htm files.
			saveFileDialog.FileName = "report1";
			saveFileDialog.Filter = "Html file (*.htm)| *.htm";

			htmlViewerReport.DisplayText(content);
		}

		public void Close()
		{
			if (inputPanel.Enabled)
			{
				// While this flag is set, GotFocus skips its resize as the panel is hidden here.
				dontUpdateInputPanel = true;
				inputPanel.Enabled = false;
				dontUpdateInputPanel = false;
			}

			parentForm.BringToFront();
		}

		public void SaveAs()
		{
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				// false means an existing file is overwritten rather than appended to, and the
				// finally block closes the writer even when Write throws.
				StreamWriter writer = new StreamWriter(saveFileDialog.FileName, false);

				try
				{
					writer.Write(htmlViewerReport.HtmlString);
				}
				finally
				{
					writer.Close();
				}
			}
		}

		public void Activate()
		{
			currentScreen = Screen.Current;
		}

		public void GotFocus()
		{
			if (!dontUpdateInputPanel)
			{
				Screen currentScreen = Screen.Current;

				Rectangle visibleDesktop = currentScreen.GetVisibleDesktop(inputPanel);
				int offset = currentScreen.Offset;

				// Example: a 240 x 268 visible area with offset 0 gives viewer bounds of 0, 0,
				// 240, 270.
				visibleDesktop = new Rectangle(0, 0, visibleDesktop.Width, visibleDesktop.Height + 2 + offset);

				htmlViewerReport.Bounds = visibleDesktop;
				htmlViewerReport.ResizeHTMLControl(visibleDesktop);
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
