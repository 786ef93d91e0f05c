using System;

namespace WiFiExplorer
{
    /// <summary>
    /// A vendor list that could not be asked for, fetched, read or stored. The message is shown
    /// as the informative text of the alert that reports the failed check or update.
    /// </summary>
    public class VendorDatabaseException : Exception
    {
        public VendorDatabaseException(string message, Exception? innerException = null) : base(message, innerException)
        {
        }
    }
}
