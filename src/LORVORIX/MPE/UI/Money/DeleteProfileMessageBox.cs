/*
 * Yes/No confirmation before a profile is deleted, with No as the default button; returns the
 * choice.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class DeleteProfileMessageBox
	{
		public DeleteProfileMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("Are you sure to want to delete this profile?", "Delete profile", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
