/*
 * Asks whether tasks without a project-level price should use their task-level price; No is the
 * default button, so pressing Enter declines.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.TimeManagement {
	public class UseDefaultPriceMessageBox {
		public UseDefaultPriceMessageBox() {
		}

		public static DialogResult Show() {
			return MessageBox.Show("At least one task does not have a price defined at the projects level. "+
				"Do you want to use the price defined at the task level for the tasks where the price is not defined at the projects level?",
				"Use default price",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2);
		}
	}
}
