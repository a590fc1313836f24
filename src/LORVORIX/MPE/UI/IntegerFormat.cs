/*
 * Validates and formats whole numbers for an input field. IsValid reports false for text that
 * cannot be parsed or that overflows an int.
 */
using System;

using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI
{
	public class IntegerFormat : NumericFormat
	{
		public IntegerFormat()
		{
		}

		public override bool IsValid(string value, out double parsedValue)
		{
			parsedValue = 0;

			try
			{
				// Empty text or a lone minus sign counts as valid with value 0, so typing can
				// start with "-".
				if (value.Length > 0 && !value.Trim().Equals(CultureInfoSingleton.Current.NumberFormat.NegativeSign))
				{
					parsedValue = int.Parse(value);
				}

				return true;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (OverflowException)
			{
				return false;
			}
		}
		
		public override string Format(double value)
		{
			// The cast drops the fraction toward zero: 3.9 formats as "3".
			return ((int) value).ToString();
		}
	}
}
