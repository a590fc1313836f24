/*
 * Asks Yes or No before deleting one entry; No is the default, and Show returns the chosen
 * DialogResult.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class DeleteEntryMessageBox
	{
		public DeleteEntryMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("Are you sure to want to delete this entry?", "Delete entry", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
