namespace LORVORIX.MPE.Util
{
	public class Formator
	{
		public Formator()
		{
		}

		// An amount as the user reads and types it: the culture's digits and separators, without the currency symbol.
		public static string Format(double value)
		{
			// With two currency digits and an en-US culture, 1234.5 gives "1,234.50".
			return value.ToString("N" + CultureInfoSingleton.Current.NumberFormat.CurrencyDecimalDigits, CultureInfoSingleton.Current);
		}
	}
}
