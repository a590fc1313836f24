using LORVORIX.MIVIZA.Domain;

namespace LORVORIX.MIVIZA.UI.TimeManagement {
	public interface EntryObserver {
		void NotifyInsertEntry(Entry entry);
		void NotifyUpdateEntry(Entry entry);
		void NotifyDeleteEntry(int entryId);
	}
}
