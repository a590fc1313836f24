/*
 * Yes/No confirmation before a split is deleted, No preselected; returns the choice.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class DeleteSplitMessageBox
	{
		public DeleteSplitMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("Are you sure to want to delete this split?", "Delete split", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
