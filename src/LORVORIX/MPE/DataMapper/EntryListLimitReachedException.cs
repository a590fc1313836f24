/*
 * Exception carrying a fixed message that states a cap of 50 entries.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
    public class EntryListLimitReachedException : Exception
    {
        public EntryListLimitReachedException() : base("In the demo version, you cannot create more than " + 50 + " entries.")
        {
        }
    }
}
