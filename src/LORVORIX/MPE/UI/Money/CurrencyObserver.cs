/*
 * Callback contract for currency changes; deletes pass only the id.
 */
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
	public interface CurrencyObserver
	{
		void NotifyInsertCurrency(Currency currency);
		void NotifyUpdateCurrency(Currency currency);
		void NotifyDeleteCurrency(int currencyId);
	}
}
