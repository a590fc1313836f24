/*
 * Broadcasts entry inserts, updates and deletions to every registered EntryObserver, in
 * registration order. The observer list is static, so registering through any instance reaches the
 * static Insert, Update and Delete calls. The CSV import sends Insert with a null entry, so
 * observers must accept null.
 */
using System.Collections;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.TimeManagement
{
	public class EntryNotifier 
	{
		private static ArrayList observers = new ArrayList();

		public EntryNotifier()
		{
		}

		public static void Insert(Entry entry)
		{
			int count = observers.Count;
			for (int index = 0; index < count; ++index)
			{
				EntryObserver form = (EntryObserver)observers[index];
				form.NotifyInsertEntry(entry);
			}
		}

		public static void Update(Entry entry)
		{
			int count = observers.Count;
			for (int index = 0; index < count; ++index)
			{
				EntryObserver form = (EntryObserver)observers[index];
				form.NotifyUpdateEntry(entry);
			}
		}

		public static void Delete(int entryId)
		{
			int count = observers.Count;
			for (int index = 0; index < count; ++index)
			{
				EntryObserver form = (EntryObserver)observers[index];
				form.NotifyDeleteEntry(entryId);
			}
		}

		public void Register(EntryObserver observer)
		{
			observers.Add(observer);
		}

		public void Unregister(EntryObserver observer)
		{
			observers.Remove(observer);
		}
	}
}
