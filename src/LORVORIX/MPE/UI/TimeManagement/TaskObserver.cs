/*
 * Callbacks for task insertions, updates and deletions; a deletion passes only the id.
 */
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.TimeManagement {
	public interface TaskObserver {
		void NotifyInsertTask(Task task);
		void NotifyUpdateTask(Task task);
		void NotifyDeleteTask(int taskId);
	}
}
