/*
 * Data holder for a profile: an integer id and a name, both settable without checks.
 */
namespace LORVORIX.MPE.Domain {

	public class Profile {

		private int id;
		private string name;

		public Profile() : base() {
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
	}

}
