/*
 * Holds only the constant NUMBER_OF_ICONS, 100, with an empty constructor.
 */
namespace LORVORIX.MPE.UI.Money.Icons
{
	public class Icons
	{
		public const int NUMBER_OF_ICONS = 100;
		
		public Icons()
		{
			
		}
		
	}
}
