/*
 * Wraps a duration in fractional hours and splits it into whole hours and minutes. Minutes are
 * rounded to the nearest one, and a result of 60 carries into the next hour. A value can be built
 * from two DateTimes, or from hours and minutes.
 */
using System;

namespace LORVORIX.MPE.Domain {

	public class Hours {

		/// <summary>
		/// Ticks per hour: 10,000,000 ticks a second times 3600.
		/// </summary>
		private const long DOUBLE_TO_LONG = 36000000000L;

		private double val;

		public Hours() : base() {
		}

		public Hours(double val) : base() {
			this.val = val;
		}

		public Hours(DateTime startTime, DateTime endTime) {
			this.val = (endTime.Ticks - startTime.Ticks) / 36000000000.0;
		}

		#region Getters/Setters

		public int NumberOfHours {
			get {
				// Example: 2.999 gives 59.94 minutes, which rounds to 60, so this returns 3 and
				// NumberOfMinutes returns 0.
				int minutes = (int) Math.Round((this.val - (int) this.val) * 60, 0);
				if (minutes == 60) return ((int) this.val) + 1;
				else return (int) this.val;
			}
		}

		public int NumberOfMinutes {
			get {
				int minutes = (int) Math.Round((this.val - (int) this.val) * 60, 0);
				if (minutes == 60) return 0;
				else return minutes;
			}
		}

		public double Value {
			get {
				return this.val;
			}
			set {
				this.val = value;
			}
		}
		
		#endregion

		#region Public methods

		/// <summary>
		/// Each operand is first rounded to the minute; 1h45 plus 0h30 gives m = 75, carried to
		/// 2h15.
		/// </summary>
		public Hours Add(Hours hours) {
			int h = this.NumberOfHours + hours.NumberOfHours;
			int m = this.NumberOfMinutes + hours.NumberOfMinutes;
			if (m > 59) {
				h += 1;
				m -= 60;
			}
			return Hours.Parse(h, m);
		}

		public static Hours Parse(int hours, int minutes) {
			double val = hours + (((double) minutes) / 60.0);
			return new Hours(val);
		}

		public override string ToString() {
			int h = (int) this.val;
			int m = (int) Math.Round((this.val - h) * 60, 0);
			if (m == 60) {
				h += 1;
				m = 0;
			}
			// Pads minutes to two digits, so 1.5 prints 1h30 and 1.05 prints 1h03.
			if (m <= 9) return h.ToString() + "h0" + m;
			else return h.ToString() + "h" + m;
		}

		/// <summary>
		/// The product is truncated to a long before subtracting; 1.5 hours removes 54,000,000,000
		/// ticks.
		/// </summary>
		public static long SubstractTicks(DateTime date, double hours) {
			return date.Ticks - ((long) (hours * DOUBLE_TO_LONG));
		}
		
		#endregion
	}

}
