using System;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI.Money {
	public class CurrencyForm : Form {
		public CurrencyForm(Form parentForm, bool localCurrency) { throw new NotImplementedException(); }
		public CurrencyForm(Form parentForm, int currencyId) { throw new NotImplementedException(); }
	}
}
