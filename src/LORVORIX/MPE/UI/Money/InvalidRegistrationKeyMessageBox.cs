/*
 * Shows a modal warning that the registration key is invalid and returns the pressed button, which
 * can only be OK.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money
{
	public class InvalidRegistrationKeyMessageBox
	{
		public InvalidRegistrationKeyMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("The registration key is invalid.", "Registration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}
	}
}
