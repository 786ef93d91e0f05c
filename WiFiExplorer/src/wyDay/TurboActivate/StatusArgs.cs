using System;

namespace wyDay.TurboActivate
{
    /// <summary>
    /// Arguments of the TrialCallbackHandler.
    /// </summary>
    public class StatusArgs : EventArgs
    {
    }
}
