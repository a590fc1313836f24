using System;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.TimeManagement {
	public class ExportCsvForm : Form {
		public ExportCsvForm(Form parentForm) { throw new NotImplementedException(); }
	}
}
