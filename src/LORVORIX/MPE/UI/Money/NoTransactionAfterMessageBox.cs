/*
 * Shows an information box saying there is no transaction after the date, with only an OK button,
 * and returns the result.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class NoTransactionAfterMessageBox
	{
		public NoTransactionAfterMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("There is no transaction after this date.", "Transactions", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
		}
	}
}
