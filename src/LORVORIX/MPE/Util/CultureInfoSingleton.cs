/*
 * Constructing an instance sets the static culture that Current returns to every caller; it is
 * null until then.
 */
using System.Globalization;

namespace LORVORIX.MPE.Util
{
	public class CultureInfoSingleton
	{
		private static CultureInfo current;

		public CultureInfoSingleton(CultureInfo cultureInfo)
		{
			current = cultureInfo;
		}

		public static CultureInfo Current
		{
			get { return current; }
		}
	}
}
