/*
 * Contract for objects told of each pulse through a parameterless NotifyPulse.
 */
namespace LORVORIX.MPE.UI
{
	public interface PulseObserver
	{
		void NotifyPulse();
	}
}
