/*
 * Callbacks for entry insertions, updates and deletions; a deletion passes only the id.
 */
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.TimeManagement {
	public interface EntryObserver {
		void NotifyInsertEntry(Entry entry);
		void NotifyUpdateEntry(Entry entry);
		void NotifyDeleteEntry(int entryId);
	}
}
