/*
 * Mutable data holder for an account. It keeps an id and owning profile id, a name and icon id,
 * three balance figures and a currency id. It also holds labels for the debit and credit sides, an
 * account number and a contact. Every property is a plain read/write wrapper over its field, with
 * no validation or derived values, so keeping the balances consistent is up to the code that fills
 * them.
 */
using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.Domain {

	public class Account {
		
		private int id;
		private int profileId;
		private string name;
		private int iconId;
		/// <summary>
		/// The opening, reconciled and worth balances are stored independently; nothing here
		/// recomputes one from another.
		/// </summary>
		private double openingBalance;
		private double reconciledBalance;
		private double worthBalance;
		private int currencyId;
		private string nameOfDebit;
		private string nameOfCredit;
		private string accountNumber;
		private Contact contactPerson;

		/// <summary>
		/// ContactPerson starts as an empty Contact rather than null, so its fields can be set on a
		/// new account directly; the setter still accepts null.
		/// </summary>
		public Account() : base() {
			this.contactPerson = new Contact();
		}

		public int Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}

		public int ProfileId {
			get {
				return this.profileId;
			}
			set {
				this.profileId = value;
			}
		}

		public string Name {
			get {
				return this.name;
			}
			set {
				this.name = value;
			}
		}

		public int IconId {
			get {
				return this.iconId;
			}
			set {
				this.iconId = value;
			}
		}

		public double OpeningBalance {
			get {
				return this.openingBalance;
			}
			set {
				this.openingBalance = value;
			}
		}

		public double ReconciledBalance {
			get {
				return this.reconciledBalance;
			}
			set {
				this.reconciledBalance = value;
			}
		}

		public double WorthBalance {
			get {
				return this.worthBalance;
			}
			set {
				this.worthBalance = value;
			}
		}

		public int CurrencyId {
			get {
				return this.currencyId;
			}
			set {
				this.currencyId = value;
			}
		}

		public string NameOfDebit {
			get {
				return this.nameOfDebit;
			}
			set {
				this.nameOfDebit = value;
			}
		}

		public string NameOfCredit {
			get {
				return this.nameOfCredit;
			}
			set {
				this.nameOfCredit = value;
			}
		}

		public string AccountNumber {
			get {
				return this.accountNumber;
			}
			set {
				this.accountNumber = value;
			}
		}

		public Contact ContactPerson {
			get {
				return this.contactPerson;
			}
			set {
				this.contactPerson = value;
			}
		}

	}
}
