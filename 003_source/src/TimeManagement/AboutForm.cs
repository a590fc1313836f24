using System;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.TimeManagement {
	public class AboutForm : Form {
		public AboutForm(Form parentForm) { throw new NotImplementedException(); }
	}
}
