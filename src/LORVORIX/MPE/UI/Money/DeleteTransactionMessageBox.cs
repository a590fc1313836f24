/*
 * Yes/No confirmation before a transaction is deleted, with No as the default button; returns the
 * answer.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class DeleteTransactionMessageBox
	{
		public DeleteTransactionMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("Are you sure to want to delete this transaction?", "Delete transaction", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
