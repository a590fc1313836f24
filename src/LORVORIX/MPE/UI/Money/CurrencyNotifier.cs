/*
 * Broadcasts currency inserts, updates and deletes to the registered observers in registration
 * order. The observer list is static, so Register and Unregister on any instance change the one
 * list the static notify methods read, and an empty list means nobody is told.
 */
namespace LORVORIX.MPE.UI.Money
{
	using System.Collections;
	using LORVORIX.MPE.Domain;

	public class CurrencyNotifier
	{
		static ArrayList observers = new ArrayList();

		public CurrencyNotifier()
		{
		}

		public static void Insert(Currency currency)
		{
			CurrencyObserver observer;
			for (int i = 0; i < observers.Count; i++)
			{
				observer = (CurrencyObserver) observers[i];
				observer.NotifyInsertCurrency(currency);
			}
		}

		public static void Update(Currency currency)
		{
			CurrencyObserver observer;
			for (int i = 0; i < observers.Count; i++)
			{
				observer = (CurrencyObserver) observers[i];
				observer.NotifyUpdateCurrency(currency);
			}
		}

		public static void Delete(int currencyId)
		{
			CurrencyObserver observer;
			for (int i = 0; i < observers.Count; i++)
			{
				observer = (CurrencyObserver) observers[i];
				observer.NotifyDeleteCurrency(currencyId);
			}
		}

		public void Register(CurrencyObserver observer)
		{
			observers.Add(observer);
		}

		public void Unregister(CurrencyObserver observer)
		{
			// ArrayList.Remove drops only the first match, so an observer registered twice remains
			// once.
			observers.Remove(observer);
		}
	}
}
