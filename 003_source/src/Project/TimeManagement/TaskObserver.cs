using LORVORIX.MIVIZA.Domain;

namespace LORVORIX.MIVIZA.UI.TimeManagement {
	public interface TaskObserver {
		void NotifyInsertTask(Task task);
		void NotifyUpdateTask(Task task);
		void NotifyDeleteTask(int taskId);
	}
}
