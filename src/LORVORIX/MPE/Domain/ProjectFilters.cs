/*
 * Holds two filter choices, a category and a state, both starting at their type's default value
 * because the constructor sets neither.
 */
namespace LORVORIX.MPE.Domain {

	public class ProjectFilters {
		
		private ProjectFiltersCategory category;
		private ProjectFiltersState state;

		public ProjectFilters() : base() {
		}

		#region Getters/Setters

		public ProjectFiltersCategory Category {
			get {
				return this.category;
			}
			set {
				this.category = value;
			}
		}

		public ProjectFiltersState State {
			get {
				return this.state;
			}
			set {
				this.state = value;
			}
		}

		#endregion

	}
}
