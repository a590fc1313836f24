/*
 * The two report kinds, Activity being 0 and Income 1.
 */
namespace LORVORIX.MPE.Model
{
	public enum TimeManagementReport
	{
		Activity,
		Income
	}
}
