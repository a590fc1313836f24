/*
 * Callback interface whose one method tells the implementer to quit.
 */
namespace LORVORIX.MPE.UI
{
	public interface MPEObserver
	{
		void NotifyQuit();
	}
}
