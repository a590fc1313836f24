using System;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money {
	public class IconsForm : Form {
		public IconsForm(Form parentForm) { throw new NotImplementedException(); }
		public int IconId { get { throw new NotImplementedException(); } }
	}
}
