/*
 * Asks a Yes/No question before an account is deleted, warning that both transactions of each of
 * its transfers will go too. No is the default button, and the caller acts on the returned
 * DialogResult.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.DataMapper
{
    public class DeleteAccountTransfersMessageBox
    {
        public DeleteAccountTransfersMessageBox()
        {}

        public static DialogResult Show()
        {
            return MessageBox.Show("This account contains some transfers. " +
                                             "Both transactions of each transfer will be deleted. " +
                                             "Are you sure to want to continue?",
                                             "Continue", MessageBoxButtons.YesNo,
                                             MessageBoxIcon.Question,
                                             MessageBoxDefaultButton.Button2);
        }
    }
}
