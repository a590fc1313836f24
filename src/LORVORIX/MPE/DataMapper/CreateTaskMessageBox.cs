/*
 * Asks with a Yes/No question whether a missing task should be created during import, with No as
 * the default button.
 */
using System.Windows.Forms;

namespace LORVORIX.MPE.DataMapper
{
	/// <summary>
	/// Descripción breve de CreateTaskMessageBox.
	/// </summary>
	public class CreateTaskMessageBox
	{
		public CreateTaskMessageBox()
		{
		}

		public static DialogResult Show(string taskName)
		{
			return MessageBox.Show("The task \"" + taskName + "\" doesn't exist. Would you like to create it?", "Import", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		}
	}
}
