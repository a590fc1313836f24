/*
 * Shows the Find box saying no matching transaction was found, with only an OK button, and returns
 * the result.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class NoTransactionFoundMessageBox
	{
		public NoTransactionFoundMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("No transaction has been found.", "Find", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
		}
	}
}
