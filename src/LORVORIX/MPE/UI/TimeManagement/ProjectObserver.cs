/*
 * Callbacks for project insertions, updates and deletions; a deletion passes only the project id.
 */
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.TimeManagement {
	public interface ProjectObserver {
		void NotifyInsertProject(Project project);
		void NotifyUpdateProject(Project project);
		void NotifyDeleteProject(int projectId);
	}
}
