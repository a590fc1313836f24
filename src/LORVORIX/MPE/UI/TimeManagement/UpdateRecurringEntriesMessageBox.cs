/*
 * Asks in a Yes/No question box whether recurring entries should also be updated; Yes is the
 * default button and the caller gets the DialogResult.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.TimeManagement {
	public class UpdateRecurringEntriesMessageBox {
		public UpdateRecurringEntriesMessageBox() {
		}

		public static DialogResult Show() {
			return MessageBox.Show("Would you like to update the recurring entries?",
				                     "Update recurring entries",
				                     MessageBoxButtons.YesNo,
				                     MessageBoxIcon.Question,
				                     MessageBoxDefaultButton.Button1);
		}
	}
}
