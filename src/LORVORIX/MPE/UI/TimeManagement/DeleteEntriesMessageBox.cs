/*
 * Asks Yes or No before deleting the selected entries; No is the default button, and Show returns
 * the answer.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class DeleteEntriesMessageBox
	{
		public DeleteEntriesMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("Are you sure to want to delete the selected entries?", "Delete entries", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
