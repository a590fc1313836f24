/*
 * Exception with a fixed message saying that another application has opened the database.
 */
using System;

namespace LORVORIX.MPE.Database
{
    public class DatabaseOpenedByAnotherApplicationException : Exception
    {
        public DatabaseOpenedByAnotherApplicationException() : base("The database is opened by another application.")
        {
        }
    }
}
