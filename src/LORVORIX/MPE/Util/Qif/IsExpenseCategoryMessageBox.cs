/*
 * Asks, with Yes and No buttons and Yes as the default, whether a category that does not exist yet
 * is an expense category.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.Util.Qif
{
	public class IsExpenseCategoryMessageBox
	{
		public IsExpenseCategoryMessageBox()
		{
		}

		public static DialogResult Show(string categoryName)
		{
			return MessageBox.Show("The category '" + categoryName + "' does not exist yet. Is it an expense category?", "Import", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
		}
	}
}
