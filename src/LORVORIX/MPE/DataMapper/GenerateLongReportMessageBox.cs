/*
 * Shows a Yes/No question warning that a report of the given number of records may take minutes,
 * with No as the default button.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.DataMapper
{
    public class GenerateLongReportMessageBox
    {
        public static DialogResult Show(int numberOfRecords)
        {
            return MessageBox.Show("Generating a long report may take several minutes (" + numberOfRecords + " records). Are you sure to want to continue?", "Report", MessageBoxButtons.YesNo, MessageBoxIcon.Question,  MessageBoxDefaultButton.Button2);					
        }
    }
}
