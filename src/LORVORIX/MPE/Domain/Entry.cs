/*
 * Mutable record for one dated entry against a project and task. It holds the entry's Hours, its
 * type, a comment and a recurrence, plus a recording flag and a long recording time. Its
 * properties only store and return their fields.
 */
using System;
namespace LORVORIX.MPE.Domain {

	public class Entry {
		
		private int id;
		private DateTime date;
		private EntryType type;
		private int projectId;
		private int taskId;
		private Hours hours;
		private string comment;
		/// <summary>
		/// IsRecurring and Recurrence are independent fields; setting one does not create, clear or
		/// update the other.
		/// </summary>
		private bool isRecurring;
		private Recurrence recurrence;
		private bool isRecording;
		private long recordingTime;

		/// <summary>
		/// Hours is created up front so Hours.Value is readable on a new entry; Recurrence is not,
		/// and stays null until assigned.
		/// </summary>
		public Entry() : base() {
			this.hours = new Hours();
		}

		public int Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}

		public DateTime Date {
			get {
				return this.date;
			}
			set {
				this.date = value;
			}
		}

		public EntryType Type {
			get {
				return this.type;
			}
			set {
				this.type = value;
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

		public Hours Hours {
			get {
				return this.hours;
			}
			set {
				this.hours = value;
			}
		}

		public string Comment {
			get {
				return this.comment;
			}
			set {
				this.comment = value;
			}
		}

		public bool IsRecurring {
			get {
				return this.isRecurring;
			}
			set {
				this.isRecurring = value;
			}
		}

		public Recurrence Recurrence {
			get {
				return this.recurrence;
			}
			set {
				this.recurrence = value;
			}
		}

		public bool IsRecording {
			get {
				return this.isRecording;
			}
			set {
				this.isRecording = value;
			}
		}

		public long RecordingTime {
			get {
				return this.recordingTime;
			}
			set {
				this.recordingTime = value;
			}
		}
	}

}
