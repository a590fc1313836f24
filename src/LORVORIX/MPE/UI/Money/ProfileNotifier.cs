using System.Collections;

using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI.Money
{
    /// <summary>
    /// Class which lets ProfileObservers register themselves for
    /// notifications about changes to profiles in the database
    /// </summary>
    public class ProfileNotifier
    {
        /// <summary>
        /// Collection of ProfileObservers
        /// </summary>
        private static ArrayList observers = new ArrayList();

        #region Constructors

        /// <summary>
        /// Constructor - used by VS.NET designer
        /// </summary>
        public ProfileNotifier()
        {
        }

        #endregion Constructors
    
        #region Notify methods

        #region Insert
        /// <summary>
		/// Notifies ProfileObservers that a profile has been inserted
        /// in the database.  Uses a static field so that it can be
        /// called from anywhere.
        /// </summary>
        /// <param name="profile"> the inserted profile </param>
        public static void Insert(Profile profile)
        {
            // Observers are called in registration order. An exception from one stops the
            // remaining ones and reaches the caller.
            for(int i=0;i<observers.Count;++i)
            {
                ProfileObserver observer = (ProfileObserver)observers[i];
                observer.NotifyInsertProfile(profile);
            }
        }
        #endregion Insert

		#region Update
		/// <summary>
		/// Notifies ProfileObservers that a profile has been updated
        /// in the database.  Uses a static field so that it can be
        /// called from anywhere.
        /// </summary>
        /// <param name="profile"> the updated profile </param>
        public static void Update(Profile profile)
        {
            for(int i=0;i<observers.Count;++i)
            {
                ProfileObserver observer = (ProfileObserver)observers[i];
                observer.NotifyUpdateProfile(profile);
            }
        }
        #endregion Update

        #region Delete
        /// <summary>
		/// Notifies ProfileObservers that a profile has been deleted
        /// in the database.  Uses a static field so that it can be
        /// called from anywhere.
        /// </summary>
        /// <param name="profileId"> the deleted profile </param>
        public static void Delete(int profileId)
        {
            for(int i=0;i<observers.Count;++i)
            {
                ProfileObserver observer = (ProfileObserver)observers[i];
                observer.NotifyDeleteProfile(profileId);
            }
        }
        #endregion Delete
    
        #endregion Notify methods
        

        #region Register/Unregister methods

        #region Register
        /// <summary>
        /// Registers an Observer
        /// </summary>
        /// <param name="observer"></param>
        public void Register(ProfileObserver observer)
        {
            // The list is static, so every ProfileNotifier instance shares one set of observers.
            // Registering the same observer twice makes it receive each notification twice.
            observers.Add(observer);
        }
        #endregion Register

        #region Unregister
        /// <summary>
        /// Unregisters an observer
        /// </summary>
        /// <param name="observer"></param>
        public void Unregister(ProfileObserver observer)
        {
            // ArrayList.Remove drops only the first matching entry and does nothing if the
            // observer is not registered.
            observers.Remove(observer);
        }
        #endregion Unregister
    
        #endregion Register/Unregister methods
    }
}
