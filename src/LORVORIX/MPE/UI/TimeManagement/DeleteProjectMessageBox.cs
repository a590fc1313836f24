/*
 * Asks Yes or No before deleting a project; No is the default, and Show returns the chosen
 * DialogResult.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class DeleteProjectMessageBox
	{
		public DeleteProjectMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("Are you sure to want to delete this project?", "Delete project", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
