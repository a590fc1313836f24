/*
 * Open/closed choices for filtering projects, with All as 0, the default value.
 */
namespace LORVORIX.MPE.Domain {

	public enum ProjectFiltersState {
		All = 0,
		Open = 1,
		Closed = 2
	}

}
