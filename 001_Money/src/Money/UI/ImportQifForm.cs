using System;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money {
	public class ImportQifForm : Form {
		public ImportQifForm(Form parentForm) { throw new NotImplementedException(); }
	}
}
