/*
 * Callback contract for split changes; deletes pass an index, not an id.
 */
namespace LORVORIX.MPE.UI.Money
{
	public interface SplitObserver
	{
		void NotifyInsertSplit(Split split);
		void NotifyUpdateSplit(Split split);
		void NotifyDeleteSplit(int index);
	}
}
