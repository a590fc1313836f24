/*
 * Asks Yes or No before deleting a task; No is the default, and Show returns the chosen
 * DialogResult.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class DeleteTaskMessageBox
	{
		public DeleteTaskMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("Are you sure to want to delete this task?", "Delete task", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
