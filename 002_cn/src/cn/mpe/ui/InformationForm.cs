using System;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI {
	public class InformationForm : Form {
		public InformationForm(Form parentForm) { throw new NotImplementedException(); }
	}
}
