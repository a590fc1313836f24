/*
 * Data holder for a task with id, name, description and price, all settable without checks.
 */
namespace LORVORIX.MPE.Domain {

	public class Task {

		private int id;
		private string name;
		private string description;
		/// <summary>
		/// A double, so the price is kept as binary floating point.
		/// </summary>
		private double price;

		public Task() : base() {
		}

		public int Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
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

		public string Description {
			get {
				return this.description;
			}
			set {
				this.description = value;
			}
		}

		public double Price {
			get {
				return this.price;
			}
			set {
				this.price = value;
			}
		}
	}

}
