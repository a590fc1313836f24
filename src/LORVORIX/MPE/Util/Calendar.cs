using System;
using System.Globalization;

namespace LORVORIX.MPE.Util
{
	public class Calendar
	{
		public Calendar()
		{
		}

		public static DateTime GetDateWithoutTime(DateTime date)
		{
			return date.Date;
		}

		// The names of the days of a week, in the order of the culture's week.
		public static string[] GetDayNames()
		{
			DateTimeFormatInfo format = CultureInfoSingleton.Current.DateTimeFormat;
			string[] dayNames = new string[7];
			for (int i = 0; i < 7; i++)
			{
				// Shifts by the culture's first day: with Monday first, i=0 gives DayNames[1]
				// (Monday) and i=6 wraps to DayNames[0] (Sunday).
				dayNames[i] = format.DayNames[((int) format.FirstDayOfWeek + i) % 7];
			}
			return dayNames;
		}

		public static DateTime GetFirstDayOfWeek(DateTime date)
		{
			// Adding 7 keeps the difference non-negative before the modulo. A Sunday with Monday
			// first gives (0-1+7)%7=6, so the result is six days back, a Monday, with the time of
			// day dropped.
			int days = ((int) date.DayOfWeek - (int) CultureInfoSingleton.Current.DateTimeFormat.FirstDayOfWeek + 7) % 7;
			return GetDateWithoutTime(date).AddDays(-days);
		}
	}
}
