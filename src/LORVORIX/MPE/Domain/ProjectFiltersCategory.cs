/*
 * Category choices for filtering projects; All is 0, the enum's default value.
 */
namespace LORVORIX.MPE.Domain {

	public enum ProjectFiltersCategory {
		All = 0,
		Internal = 1,
		External = 2
	}

}
