/*
 * Asks Yes/No before an account and its transactions are deleted; No is the default button, and
 * the caller gets the answer.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class DeleteAccountMessageBox
	{
		public DeleteAccountMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("Are you sure to want to delete this account? All its transactions will be deleted.", "Delete account", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
