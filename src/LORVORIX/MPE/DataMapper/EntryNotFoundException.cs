/*
 * Exception with a fixed message raised when no Entries row matches an id.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
    public class EntryNotFoundException : Exception
    {
        public EntryNotFoundException() : base("Entry not found.")
        {

        }
    }
}
