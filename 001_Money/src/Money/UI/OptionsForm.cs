using System;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money {
	public class OptionsForm : Form {
		public OptionsForm(Form parentForm, int tabIndex) { throw new NotImplementedException(); }
	}
}
