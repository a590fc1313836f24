using LORVORIX.MIVIZA.Domain;

namespace LORVORIX.MIVIZA.UI.TimeManagement {
	public interface ProjectObserver {
		void NotifyInsertProject(Project project);
		void NotifyUpdateProject(Project project);
		void NotifyDeleteProject(int projectId);
	}
}
