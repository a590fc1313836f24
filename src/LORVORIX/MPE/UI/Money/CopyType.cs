/*
 * Three copy modes with fixed values: None 0, Cut 1, Copy 2.
 */
namespace LORVORIX.MPE.UI.Money
{
	public enum CopyType
	{
		None = 0,
		Cut = 1,
		Copy = 2
	}
}
