/*
 * Asks with a Yes/No question whether a missing project should be created during import, with No
 * as the default button.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.DataMapper
{
	/// <summary>
	/// Descripción breve de CreateProjectMessageBox.
	/// </summary>
	public class CreateProjectMessageBox
	{
		public CreateProjectMessageBox()
		{
		}

		public static DialogResult Show(string projectName)
		{
			return MessageBox.Show("The project \"" + projectName + "\" doesn't exist. Would you like to create it?", "Import", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
