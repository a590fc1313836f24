/*
 * Exception carrying a fixed message that reports an invalid code.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
    public class InvalidCodeException : Exception
    {
        public InvalidCodeException() : base("The code is invalid.")
        {
        }
    }
}
