using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
namespace LORVORIX.MPE.UI.TimeManagement.Cynovex {
	public class ImportCsvMediator {
		public void RegisterFormImportCsv(Form formImportCsv) { throw new NotImplementedException(); }
		public void RegisterParentForm(Form parentForm) { throw new NotImplementedException(); }
		public void RegisterTreeViewFolders(TreeView treeViewFolders) { throw new NotImplementedException(); }
		public void RegisterListViewFiles(ListView listViewFiles) { throw new NotImplementedException(); }
		public void RegisterCancelButton(CancelButton cancelButton) { throw new NotImplementedException(); }
		public void RegisterLabelLocation(Label labelLocation) { throw new NotImplementedException(); }
		public void RegisterPanelImportType(Panel panelImportType) { throw new NotImplementedException(); }
		public void RegisterInputPanel(InputPanel inputPanel) { throw new NotImplementedException(); }
		public void RegisterPanelImport(Panel panelImport) { throw new NotImplementedException(); }
		public void Init() { throw new NotImplementedException(); }
		public void Quit() { throw new NotImplementedException(); }
		public void SetCurrentFolder() { throw new NotImplementedException(); }
		public void Activate() { throw new NotImplementedException(); }
		public void BringParentFormToFront() { throw new NotImplementedException(); }
		public void ImportAndQuit() { throw new NotImplementedException(); }
		public void MouseUp() { throw new NotImplementedException(); }
		public void MouseDown() { throw new NotImplementedException(); }
		public void MouseMove(MouseEventArgs e) { throw new NotImplementedException(); }
	}
}
