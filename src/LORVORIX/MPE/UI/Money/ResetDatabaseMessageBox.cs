/*
 * Asks for Yes/No confirmation before the database is reset, with No as the default button so that
 * a reflexive confirm keeps the data.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money
{
    public class ResetDatabaseMessageBox
    {
        public ResetDatabaseMessageBox()
        {
        }

        public static DialogResult Show()
        {
            return MessageBox.Show("Are you sure to want to reset the database? All your data will be deleted.",
                "Reset database", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
        }
    }
}
