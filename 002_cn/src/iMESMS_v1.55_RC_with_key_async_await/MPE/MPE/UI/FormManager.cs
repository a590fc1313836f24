using System.Windows.Forms;

using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI
{
	public class FormManager
	{
		public static void ShowDialogForm(Form parentForm, Form form)
		{
			parentForm.Text = "";
            form.Text = ApplicationSingleton.ApplicationName;
			
			form.ShowDialog();
			form.Dispose();

            parentForm.Text = ApplicationSingleton.ApplicationName;
		}
	}
}
