using System.ComponentModel;

namespace WiFiExplorer
{
    /// <summary>
    /// IEEE 802.11 Information Element Element ID Extension
    /// </summary>
    /// <remarks>See 802.11-2020 Standard, 9.4.2.1 General and the header file ieee80211.h, defines IEEE80211_EID_EXT_</remarks>
    public enum IeExtTypes
    {
        /// <summary>
        /// HE Capabilities element
        /// </summary>
        [Description("HE Capabilities")]
        HeCapabilities = 35,

        /// <summary>
        /// HE Operation element
        /// </summary>
        [Description("HE Operation")]
        HeOperation = 36,

        /// <summary>
        /// UORA Parameter Set element
        /// </summary>
        [Description("UORA Parameter Set")]
        UoraParameterSet = 37,

        /// <summary>
        /// MU EDCA Parameter Set element
        /// </summary>
        [Description("MU EDCA Parameter Set")]
        MuEdcaParameterSet = 38,

        /// <summary>
        /// Spatial Reuse Parameter Set element
        /// </summary>
        [Description("Spatial Reuse Parameter Set")]
        SpatialReuseParameterSet = 39,

        /// <summary>
        /// NDP Feedback Report Parameter Set element
        /// </summary>
        [Description("NDP Feedback Report Parameter Set")]
        NdpFeedbackReportParameterSet = 41,

        /// <summary>
        /// BSS Color Change Announcement element
        /// </summary>
        [Description("BSS Color Change Announcement")]
        BssColorChangeAnnouncement = 42,

        /// <summary>
        /// Quiet Time Period Setup element
        /// </summary>
        [Description("Quiet Time Period Setup")]
        QuietTimePeriodSetup = 43,

        /// <summary>
        /// ESS Report
        /// </summary>
        [Description("ESS Report")]
        EssReport = 45,

        /// <summary>
        /// HE BSS Load
        /// </summary>
        [Description("HE BSS Load")]
        HeBssLoad = 47,

        /// <summary>
        /// Multiple BSSID Configuration element
        /// </summary>
        [Description("Multiple BSSID Configuration")]
        MultipleBssidConfiguration = 55,

        /// <summary>
        /// Non-Inheritance element
        /// </summary>
        [Description("Non-Inheritance")]
        NonInheritance = 56,

        /// <summary>
        /// HE 6 GHz Band Capabilities element
        /// </summary>
        [Description("HE 6 GHz Band Capabilities")]
        He6GhzBandCapabilities = 59,

        /// <summary>
        /// EHT Operation element
        /// </summary>
        [Description("EHT Operation")]
        EhtOperation = 106,

        /// <summary>
        /// Multi-Link element
        /// </summary>
        [Description("Multi-Link")]
        MultiLink = 107,

        /// <summary>
        /// EHT Capabilities element
        /// </summary>
        [Description("EHT Capabilities")]
        EhtCapabilities = 108,

        /// <summary>
        /// Multi-Link Traffic Indication element
        /// </summary>
        [Description("Multi-Link Traffic Indication")]
        MultiLinkTrafficIndication = 110,
    }
}
