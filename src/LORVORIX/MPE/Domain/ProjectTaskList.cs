/*
 * Typed CollectionBase list of ProjectTask items with index access; Add accepts duplicate task
 * ids.
 */
using System.Collections;

namespace LORVORIX.MPE.Domain {

	public class ProjectTaskList : CollectionBase {

		public ProjectTaskList() : base() {
		}

		public void Add(ProjectTask value) {
			this.InnerList.Add(value);
		}

		public ProjectTask this[int index] {
			get { 
				return (ProjectTask) this.InnerList[index]; 
			}
			set { 
				this.InnerList[index] = value; 
			}
		}
		
	}
}
