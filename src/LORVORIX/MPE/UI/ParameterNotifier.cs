/*
 * Keeps parameter observers in a static list shared by all instances. Update calls
 * NotifyUpdateParameter on each observer in registration order, re-reading the count on every
 * pass.
 */
using System.Collections;

using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI
{
	public class ParameterNotifier
	{
		private static ArrayList observers = new ArrayList();

		public ParameterNotifier()
		{
		}

		public static void Update(Param parameter)
		{			
			for (int i = 0; i < ParameterNotifier.observers.Count; i++)
			{
				ParameterObserver observer = (ParameterObserver) ParameterNotifier.observers[i];
				observer.NotifyUpdateParameter(parameter);
			}
		}
		
		public void Register(ParameterObserver observer)
		{
			ParameterNotifier.observers.Add(observer);
		}
		
		public void Unregister(ParameterObserver observer)
		{
			ParameterNotifier.observers.Remove(observer);
		}
	}
}
