/*
 * Yes/No confirmation before a currency is deleted, with No as the default button; returns the
 * choice.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class DeleteCurrencyMessageBox
	{
		public DeleteCurrencyMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("Are you sure to want to delete this currency?", "Delete currency", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
