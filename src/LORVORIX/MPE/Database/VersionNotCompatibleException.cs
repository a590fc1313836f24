/*
 * Raised when an existing database's version is declined for upgrade or cannot be upgraded.
 */
using System;

namespace LORVORIX.MPE.Database
{
    public class VersionNotCompatibleException : Exception
    {
        public VersionNotCompatibleException()
            : base("The version of the Database is not compatible.")
        {
        }
    }
}
