/*
 * Shows a fixed, OK-only exclamation box saying a transaction was added to the scheduled
 * transaction list; the static Show needs no instance.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money
{
    public class AddedToTheScheduledTransactionsMessageBox
    {
        public AddedToTheScheduledTransactionsMessageBox()
        {
        }

        public static void Show()
        {
            MessageBox.Show(
                "This transaction has been added to the scheduled transaction list.",
                "Scheduled transaction",
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation,
                MessageBoxDefaultButton.Button1 );
        }
    }
}
