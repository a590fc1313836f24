/*
 * Validates and formats minute values from 0 to 59. Empty text is valid as 0, while non-numbers,
 * overflow and values outside the range are rejected.
 */
using System;

using LORVORIX.MPE.Util;

namespace LORVORIX.MPE.UI
{
	public class MinuteFormat : NumericFormat
	{
		public MinuteFormat()
		{
		}

		public override bool IsValid(string value, out double parsedValue)
		{
			parsedValue = 0;

			try
			{
				if (value.Length > 0)
				{
					int v = int.Parse(value);
					// 60 or -1 parse correctly but are refused.
					if (v < 0 || v > 59)
					{
						return false;
					}
					
					parsedValue = v;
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
			// Single digits are padded: 5 formats as "05".
			if (value >= 0 && value <= 9)
			{
				return "0" + value.ToString();
			}
			
			return value.ToString();
		}
	}
}
