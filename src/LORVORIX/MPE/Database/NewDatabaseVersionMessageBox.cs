/*
 * Asks the user whether to upgrade an existing older database, recommending a backup first. The
 * dialog offers Yes and No with No preselected and returns the chosen DialogResult.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.Database
{
    public class NewDatabaseVersionMessageBox
    {
        public static DialogResult Show()
        {
            return MessageBox.Show(
                "The database already exists and it is an old version. Before upgrading it, " +
                "please make sure that you have a recent backup of the database. Would you like to upgrade it now?",
                "Database version",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2
            );
        }
    }
}
