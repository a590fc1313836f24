/*
 * Callback contract for account changes; deletes pass only the id.
 */
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
	public interface AccountObserver
	{
		void NotifyInsertAccount(Account account);
		void NotifyUpdateAccount(Account account);
		void NotifyDeleteAccount(int accountId);
	}
}
