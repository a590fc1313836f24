/*
 * Yes/No question before a category and its sub-categories are deleted; No is preselected, and the
 * answer is returned.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class DeleteCategoryMessageBox
	{
		public DeleteCategoryMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("Are you sure to want to delete this category and its sub-categories?", "Delete category", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
