/*
 * Left or right alignment; Left is 0, the default value.
 */
namespace LORVORIX.MPE.UI
{
	public enum AlignStyle
	{
		Left,
		Right
	}
}
