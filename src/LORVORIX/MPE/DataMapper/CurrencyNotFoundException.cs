/*
 * Exception with a fixed message, thrown when no Currencies row has the requested id.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
    public class CurrencyNotFoundException : Exception
    {
        public CurrencyNotFoundException() : base("Currency not found.")
        {}
    }
}
