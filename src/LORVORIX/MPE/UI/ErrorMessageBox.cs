/*
 * Shows an exception's message in an error box with a single OK button and returns the button
 * pressed.
 */
using System;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI
{
	public class ErrorMessageBox
	{
		public ErrorMessageBox()
		{
		}

		public static DialogResult Show(Exception exception)
		{
			return MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
		}
	}
}
