using System;

namespace WiFiExplorer.Exceptions
{
    /// <summary>
    /// A packet of a capture that could not be parsed; Number is its index among the radiotap
    /// packets, counted from 1.
    /// </summary>
    public class InvalidPacketException : Exception
    {
        public int Number { get; }

        public InvalidPacketException(string message, Exception innerException, int number) : base(message, innerException)
        {
            Number = number;
        }
    }
}
