/*
 * Broadcasts account inserts, updates and deletions to every registered AccountObserver in
 * registration order. Its static methods let AccountMediator announce a save without holding an
 * instance.
 */
using System.Collections;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
    public class AccountNotifier
    {
        /// <summary>
        /// Static, so Register and Unregister on any instance change the one list shared by all.
        /// Unregister removes only the first entry of an observer registered twice.
        /// </summary>
        private static ArrayList observers = new ArrayList();

        public AccountNotifier()
        {
        }

        public static void Insert( Account account )
        {
            for ( int index = 0; index < observers.Count; index++ )
            {
                AccountObserver observer = (AccountObserver) observers[index];
                observer.NotifyInsertAccount( account );
            }
        }

        public static void Update( Account account )
        {
            for ( int index = 0; index < observers.Count; index++ )
            {
                AccountObserver observer = ( AccountObserver ) observers[ index ];
                observer.NotifyUpdateAccount( account );
            }
        }

        public static void Delete( int accountId )
        {
            for ( int index = 0; index < observers.Count; index++ )
            {
                AccountObserver observer = ( AccountObserver ) observers[ index ];
                observer.NotifyDeleteAccount( accountId );
            }
        }

        public void Register( AccountObserver observer )
        {
            observers.Add( observer );
        }

        public void Unregister( AccountObserver observer )
        {
            observers.Remove( observer );
        }
    }
}
