/*
 * Name/value pair whose name is fixed by the constructor, while the value can be replaced
 * afterwards.
 */
namespace LORVORIX.MPE.Domain {

	public class Param {

		private string name;
		private string value;

		public Param(string name, string value) : base() {
			this.name = name;
			this.value = value;
		}

		public string Name {
			get {
				return this.name;
			}
		}

		public string Value {
			get {
				return this.value;
			}
			set {
				this.value = value;
			}
		}
	}

}
