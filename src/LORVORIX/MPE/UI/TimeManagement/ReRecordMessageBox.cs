/*
 * Shows a Yes/No question box asking whether to re-record a task's time, with No as the default
 * button.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class ReRecordMessageBox
	{
		public ReRecordMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("Are you sure to want to re-record time for this task?", "Re-record time", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
