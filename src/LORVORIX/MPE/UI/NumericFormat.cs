/*
 * Abstract contract that pairs validating and parsing text into a double with formatting a double
 * as text.
 */
namespace LORVORIX.MPE.UI {

	public abstract class NumericFormat {

		public abstract bool IsValid(string value, out double parsedValue);

		public abstract string Format(double value);

	}
}
