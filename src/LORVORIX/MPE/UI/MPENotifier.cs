/*
 * Observers live in one static list shared by every instance, so Register and Unregister on any
 * instance affect all. Quit calls NotifyQuit on each observer in registration order.
 */
using System.Collections;

namespace LORVORIX.MPE.UI
{
	public class MPENotifier
	{
		private static ArrayList observers = new ArrayList();

		public MPENotifier()
		{
		}

		public static void Quit()
		{			
			int numObservers = MPENotifier.observers.Count;
			for (int index = 0; index < numObservers; index++)
			{
				MPEObserver observer = (MPEObserver) MPENotifier.observers[index];
				observer.NotifyQuit();
			}
		}
		
		public void Register(MPEObserver observer)
		{
			MPENotifier.observers.Add(observer);
		}
		
		public void Unregister(MPEObserver observer)
		{
			MPENotifier.observers.Remove(observer);
		}
	}
}
