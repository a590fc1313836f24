/*
 * Callback contract for profile changes; deletes pass only the id.
 */
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
	public interface ProfileObserver
	{
		void NotifyInsertProfile(Profile profile);
		void NotifyUpdateProfile(Profile profile);
		void NotifyDeleteProfile(int profileId);
	}
}
