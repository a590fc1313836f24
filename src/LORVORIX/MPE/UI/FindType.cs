/*
 * Two search modes; Description is 1, so Amount takes 2.
 */
namespace LORVORIX.MPE.UI
{
	public enum FindType
	{
		Description = 1,
		Amount
	}
}
