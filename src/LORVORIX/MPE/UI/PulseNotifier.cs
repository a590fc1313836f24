/*
 * Keeps pulse observers in a static list shared by all instances. Pulse calls NotifyPulse on each
 * in registration order; observers can be added but not removed.
 */
using System.Collections;

namespace LORVORIX.MPE.UI
{
    public class PulseNotifier
    {
        private static ArrayList observers = new ArrayList();

        public PulseNotifier()
        {
        }

        public static void Pulse()
        {
            int numObservers = PulseNotifier.observers.Count;
            for (int index = 0; index < numObservers; index++)
            {
                PulseObserver observer = (PulseObserver)PulseNotifier.observers[index];
                observer.NotifyPulse();
            }
        }

        public void Register(PulseObserver observer)
        {
            PulseNotifier.observers.Add(observer);
        }
    }
}
