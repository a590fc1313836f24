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
			FitToScreen(form);
			
			form.ShowDialog();
			form.Dispose();

            parentForm.Text = ApplicationSingleton.ApplicationName;
		}

		// A Pocket PC shows every form on the whole screen, without a frame.
		public static void FitToScreen(Form form)
		{
			form.FormBorderStyle = FormBorderStyle.None;
			form.StartPosition = FormStartPosition.Manual;
			form.Bounds = Screen.Current.Bounds;
		}
	}
}
