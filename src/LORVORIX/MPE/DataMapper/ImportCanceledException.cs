/*
 * Exception with a fixed message, thrown when the user declines an import prompt.
 */
using System;

namespace LORVORIX.MPE.DataMapper
{
    public class ImportCanceledException : Exception
    {
        public ImportCanceledException() : base("The import has been canceled.")
        {

        }
    }
}
