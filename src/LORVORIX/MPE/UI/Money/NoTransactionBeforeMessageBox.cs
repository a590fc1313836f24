/*
 * Shows an information box saying there is no transaction before the date, with only an OK button,
 * and returns the result.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class NoTransactionBeforeMessageBox
	{
		public NoTransactionBeforeMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("There is no transaction before this date.", "Transactions", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
		}
	}
}
