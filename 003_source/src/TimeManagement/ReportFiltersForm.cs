using System;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.TimeManagement {
	public class ReportFiltersForm : Form {
		public ReportFiltersForm(Form parentForm) { throw new NotImplementedException(); }
	}
}
