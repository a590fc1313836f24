/*
 * Plain data holder for a currency: id, code, name, rate and a local flag, each a field behind a
 * get/set property with no checks on the values.
 */
namespace LORVORIX.MPE.Domain {

	public class Currency {

		private int id;
		private string code;
		private string name;
		/// <summary>
		/// Kept as given; CurrencyMediator stores 1 here for the local currency.
		/// </summary>
		private double rate;
		private bool isLocal;

		public Currency() : base() {
		}

		public int Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}

		public string Code {
			get {
				return this.code;
			}
			set {
				this.code = value;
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

		public double Rate {
			get {
				return this.rate;
			}
			set {
				this.rate = value;
			}
		}

		public bool IsLocal {
			get {
				return this.isLocal;
			}
			set {
				this.isLocal = value;
			}
		}
	}

}
