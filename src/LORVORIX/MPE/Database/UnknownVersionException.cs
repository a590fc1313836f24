/*
 * Raised when no version branch matches a database version.
 */
using System;

namespace LORVORIX.MPE.Database
{
    public class UnknownVersionException : Exception
    {
        public UnknownVersionException()
            : base("Unknown database version.")
        {
        }
    }
}
