/*
 * Data holder for a recurrence: a date range and one flag per weekday, each a plain get/set
 * property with no check that the start precedes the end or that any day is chosen.
 */
using System;

namespace LORVORIX.MPE.Domain {

	public class Recurrence {

		private int id;
		/// <summary>
		/// Both dates hold DateTime.MinValue, the type's default, until they are set.
		/// </summary>
		private DateTime startDate;
		private DateTime endDate;
		/// <summary>
		/// One flag for each day of the week; any number of them may be true at once.
		/// </summary>
		private bool monday;
		private bool tuesday;
		private bool wednesday;
		private bool thursday;
		private bool friday;
		private bool saturday;
		private bool sunday;

		public Recurrence() : base() {
		}

		public int Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}

		public DateTime StartDate {
			get {
				return this.startDate;
			}
			set {
				this.startDate = value;
			}
		}

		public DateTime EndDate {
			get {
				return this.endDate;
			}
			set {
				this.endDate = value;
			}
		}

		public bool Monday {
			get {
				return this.monday;
			}
			set {
				this.monday = value;
			}
		}

		public bool Tuesday {
			get {
				return this.tuesday;
			}
			set {
				this.tuesday = value;
			}
		}

		public bool Wednesday {
			get {
				return this.wednesday;
			}
			set {
				this.wednesday = value;
			}
		}

		public bool Thursday {
			get {
				return this.thursday;
			}
			set {
				this.thursday = value;
			}
		}

		public bool Friday {
			get {
				return this.friday;
			}
			set {
				this.friday = value;
			}
		}

		public bool Saturday {
			get {
				return this.saturday;
			}
			set {
				this.saturday = value;
			}
		}

		public bool Sunday {
			get {
				return this.sunday;
			}
			set {
				this.sunday = value;
			}
		}
	}

}
