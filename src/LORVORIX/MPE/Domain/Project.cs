/*
 * Mutable description of a project: its name, planned Hours, internal and closed flags, an amount,
 * a description and a list of ProjectTask items.
 */
namespace LORVORIX.MPE.Domain {

	public class Project {
		
		private int id;
		private string name;
		private Hours plannedHours;
		private bool intern;
		private double amount;
		private bool closed;
		private string description;
		private ProjectTaskList taskList;

		/// <summary>
		/// PlannedHours and TaskList are non-null on a new project, so callers can read Value or
		/// add tasks at once; their setters still accept null.
		/// </summary>
		public Project() : base() {
			this.plannedHours = new Hours();
			this.taskList = new ProjectTaskList();
		}

		public int Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}

		public string Name {
			get {
				return this.name;
			}
			set {
				this.name = value;
			}
		}

		public Hours PlannedHours {
			get {
				return this.plannedHours;
			}
			set {
				this.plannedHours = value;
			}
		}

		public bool Internal {
			get {
				return this.intern;
			}
			set {
				this.intern = value;
			}
		}

		public double Amount {
			get {
				return this.amount;
			}
			set {
				this.amount = value;
			}
		}

		public bool Closed {
			get {
				return this.closed;
			}
			set {
				this.closed = value;
			}
		}

		public string Description {
			get {
				return this.description;
			}
			set {
				this.description = value;
			}
		}

		public ProjectTaskList TaskList {
			get {
				return this.taskList;
			}
			set {
				this.taskList = value;
			}
		}
	}

}
