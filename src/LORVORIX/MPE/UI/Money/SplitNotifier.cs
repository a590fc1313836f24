/*
 * Broadcasts split inserts, updates and deletions to registered SplitObserver objects in
 * registration order. The observer list is static, so the static methods and every instance share
 * it.
 */
using System.Collections;

namespace LORVORIX.MPE.UI.Money
{
	public class SplitNotifier
	{
		private static ArrayList observers = new ArrayList();

		public SplitNotifier()
		{
		}

		public static void Insert(Split split) 
		{
			for (int i = 0; i < observers.Count; i++)
			{
				SplitObserver observer = (SplitObserver) observers[i];
				observer.NotifyInsertSplit(split);
			}
		}

		public static void Update(Split split) 
		{
			for (int i = 0; i < observers.Count; i++)
			{
				SplitObserver observer = (SplitObserver) observers[i];
				observer.NotifyUpdateSplit(split);
			}
		}

		public static void Delete(int index)
		{
			for (int i = 0; i < observers.Count; i++)
			{
				SplitObserver observer = (SplitObserver) observers[i];
				observer.NotifyDeleteSplit(index);
			}
		}
	
		/// <summary>
		/// Changes the shared static list even though this is an instance method. Registering the
		/// same observer twice makes it notified twice.
		/// </summary>
		public void Register(SplitObserver observer) 
		{
			observers.Add(observer);
		}

		public void Unregister(SplitObserver observer) 
		{
			observers.Remove(observer);
		}
	}
}
