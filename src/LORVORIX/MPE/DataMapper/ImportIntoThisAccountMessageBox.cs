/*
 * Asks Yes/No whether to import transactions into an existing account with the same name; No is
 * preselected.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.DataMapper
{
    public class ImportIntoThisAccountMessageBox
    {
        public static DialogResult Show()
        {
            return MessageBox.Show("An account with the same name already exists. Would you like to import the transactions into this account?", "Import", MessageBoxButtons.YesNo, MessageBoxIcon.Question,  MessageBoxDefaultButton.Button2);					
        }
    }
}
