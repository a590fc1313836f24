/*
 * Pairs a task id with a price; no constructor is declared, so both start at zero.
 */
namespace LORVORIX.MPE.Domain {

	public class ProjectTask {

		private int taskId;
		private double price;

		#region Getters/Setters

		public int TaskId {
			get {
				return this.taskId;
			}
			set {
				this.taskId = value;
			}
		}

		public double Price {
			get {
				return this.price;
			}
			set {
				this.price = value;
			}
		}

		#endregion

	}
}
