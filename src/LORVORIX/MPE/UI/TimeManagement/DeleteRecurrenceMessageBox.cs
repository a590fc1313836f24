/*
 * Asks whether to delete every entry of a recurrence; No is the default button, and Show returns
 * the chosen DialogResult.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class DeleteRecurrenceMessageBox
	{
		public DeleteRecurrenceMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("Do you want to delete all the entries of this recurrence?", "Delete entry", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
