using System;

namespace LORVORIX.MPE.DataMapper
{
    /// <summary>
    /// AccountListLimitReachedException is the exception that is thrown when a user tries to add more accounts to AccountList than the demo version allows.
    /// </summary>
    public class AccountListLimitReachedException : Exception
    {
        /// <summary>
        /// The limit 5 appears only in the message text; this class enforces nothing.
        /// </summary>
        public AccountListLimitReachedException()
            : base("In the demo version, you cannot create more than " + 5 + " accounts.")
        {
        }
    }
}
