/*
 * Validates and parses entered numbers using the culture from CultureInfoSingleton, and formats
 * numbers with the default double.ToString.
 */
using LORVORIX.MPE.Util;
using System;

namespace LORVORIX.MPE.UI {

	public class NumberFormat : NumericFormat {
		public NumberFormat() : base() {
		}

		public override bool IsValid(string value, out double parsedValue) {
			parsedValue = 0;
			try {
				// Empty text, or text that is only the culture's negative sign, counts as valid
				// and yields 0; malformed or out-of-range text returns false.
				if ((value.Length > 0) && !value.Trim().Equals(CultureInfoSingleton.Current.NumberFormat.NegativeSign)) {
					parsedValue = Double.Parse(value, CultureInfoSingleton.Current);
				}
				return true;
			} catch (FormatException) {
				return false;
			} catch (OverflowException) {
				return false;
			}
		}

		public override string Format(double value) {
			return value.ToString();
		}
	}
}
