/*
 * Filter values for a time management report: a date range plus a project id and a task id, stored
 * as given.
 */
using System;

namespace LORVORIX.MPE.Domain {

	public class TimeManagementReportFilters {

		private DateTime from;
		private DateTime to;
		/// <summary>
		/// Both ids stay 0 until they are set.
		/// </summary>
		private int projectId;
		private int taskId;

		public TimeManagementReportFilters() : base() {
		}

		public DateTime From {
			get {
				return this.from;
			}
			set {
				this.from = value;
			}
		}

		public DateTime To {
			get {
				return this.to;
			}
			set {
				this.to = value;
			}
		}

		public int ProjectId {
			get {
				return this.projectId;
			}
			set {
				this.projectId = value;
			}
		}

		public int TaskId {
			get {
				return this.taskId;
			}
			set {
				this.taskId = value;
			}
		}
	}

}
