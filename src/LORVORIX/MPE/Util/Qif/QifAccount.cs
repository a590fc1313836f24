/*
 * Holds what QifWriter needs of an account: the header's Type, the name in the opening record's
 * [name] category and the opening balance amount.
 */
namespace LORVORIX.MPE.Util.Qif
{
	public class QifAccount
	{
		private string name;
		private double openingBalance;
		private string type;

		public QifAccount()
		{
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public double OpeningBalance
		{
			get { return openingBalance; }
			set { openingBalance = value; }
		}

		public string Type
		{
			get { return type; }
			set { type = value; }
		}
	}
}
