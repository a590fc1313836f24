using System;

namespace LORVORIX.MPE.Database
{
    /// <summary> 
    /// The KeyNotFoundException is thrown when the key cannot be found by 
    /// KeyGenerator.  
    /// </summary> 
    /// <seealso cref="KeyGenerator"/> 
    public class KeyNotFoundException : Exception
    {
        //Creates a new instance 
        public KeyNotFoundException()
            : base("Key not found.")
        {
        }
    }
}
