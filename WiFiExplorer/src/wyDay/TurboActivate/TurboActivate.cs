/*
 * Declares licensing result codes, uint flag masks that OR together, and the StatusArgs callback
 * signature for trial events.
 */
using System;
using Microsoft.Win32;

namespace wyDay.TurboActivate
{
    public enum IsGenuineResult
    {
        Genuine = 0,
        GenuineFeaturesChanged = 1,
        NotGenuine = 2,
        NotGenuineInVM = 3,
        InternetError = 4,
    }

    [Flags]
    public enum TA_DateCheckFlags : uint
    {
        TA_HAS_NOT_EXPIRED = 0x00000001,
    }

    [Flags]
    public enum TA_Flags : uint
    {
        TA_SYSTEM = 0x00000001,
        TA_USER = 0x00000002,
        TA_DISALLOW_VM = 0x00000004,
        /// <summary>
        /// Trial bits 0x10 and 0x20 sit above the scope bits, e.g. TA_USER | TA_VERIFIED_TRIAL =
        /// 0x22.
        /// </summary>
        TA_UNVERIFIED_TRIAL = 0x00000010,
        TA_VERIFIED_TRIAL = 0x00000020
    }

    public enum TA_TrialStatus : uint
    {
        TA_CB_EXPIRED = 0,
        TA_CB_EXPIRED_FRAUD = 1
    }

    public delegate void TrialCallbackHandler(object sender, StatusArgs e);
}
