/*
 * Broadcasts category inserts, updates and deletes to every registered CategoryObserver, in
 * registration order. The list is static, so observers added through any instance are shared, and
 * the static broadcast methods need no instance.
 */
namespace LORVORIX.MPE.UI.Money
{
	using System.Collections;
	using LORVORIX.MPE.Domain;

	public class CategoryNotifier
	{
		/// <summary>
		/// Registering the same observer twice makes it receive each notification twice.
		/// </summary>
		static ArrayList observers = new ArrayList();

		public CategoryNotifier()
		{
		}

		public static void Insert(Category category)
		{
			CategoryObserver observer;
			for (int i = 0; i < observers.Count; i++)
			{
				observer = (CategoryObserver) observers[i];
				observer.NotifyInsertCategory(category);
			}
		}

		public static void Update(Category category)
		{
			CategoryObserver observer;
			for (int i = 0; i < observers.Count; i++)
			{
				observer = (CategoryObserver) observers[i];
				observer.NotifyUpdateCategory(category);
			}
		}

		public static void Delete(int categoryId)
		{
			CategoryObserver observer;
			for (int i = 0; i < observers.Count; i++)
			{
				observer = (CategoryObserver) observers[i];
				observer.NotifyDeleteCategory(categoryId);
			}
		}

		public void Register(CategoryObserver observer)
		{
			observers.Add(observer);
		}

		public void Unregister(CategoryObserver observer)
		{
			observers.Remove(observer);
		}
	}
}
