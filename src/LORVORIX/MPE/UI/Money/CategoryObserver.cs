/*
 * Callback contract for category changes; deletes pass only the id.
 */
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
	public interface CategoryObserver
	{
		void NotifyInsertCategory(Category category);
		void NotifyUpdateCategory(Category category);
		void NotifyDeleteCategory(int categoryId);
	}
}
