using System;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money {
	public class MoneySplashForm : Form {
		public MoneySplashForm() { throw new NotImplementedException(); }
		static void Main() { throw new NotImplementedException(); }
	}
}
