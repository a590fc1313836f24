using System;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money {
	public class ExportQifForm : Form {
		public ExportQifForm(Form parentForm) { throw new NotImplementedException(); }
	}
}
