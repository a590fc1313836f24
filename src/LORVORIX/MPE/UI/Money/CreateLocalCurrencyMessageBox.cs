/*
 * Shows a yes/no question about defining the local currency and returns the choice, with Yes as
 * the default button.
 */
namespace LORVORIX.MPE.UI.Money
{
	using System.Windows.Forms;

	public class CreateLocalCurrencyMessageBox
	{
		public CreateLocalCurrencyMessageBox()
		{
		}

		public static DialogResult Show()
		{
			return MessageBox.Show("The local currency has not been defined yet. Would you like to define it now?", "Local currency", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
		}
	}
}
