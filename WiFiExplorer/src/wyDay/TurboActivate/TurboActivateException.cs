/*
 * Base type for the activation errors, which only passes its message on to Exception.
 */
using System;

namespace wyDay.TurboActivate
{
    public class TurboActivateException : Exception
    {
        public TurboActivateException(string message) : base(message)
        {

        }
    }
}
