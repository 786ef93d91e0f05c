using System.Windows.Threading;

namespace WiFiExplorer
{
    /// <summary>
    /// Interface implemented by the scan engine
    /// </summary>
    public interface IScanEngine
    {
        /// <summary>
        /// Event handler called when the scan engine has new results
        /// </summary>
        /// <param name="engine">ScanEngine instance</param>
        /// <param name="results">New results</param>
        public delegate void NetworksFoundEventDelegate(IScanEngine engine, ScanResults results);

        /// <summary>
        /// Event handler called when the scan starts
        /// </summary>
        /// <param name="engine">ScanEngine instance</param>
        public delegate void ScanStartedEventDelegate(IScanEngine engine);

        /// <summary>
        /// Event handler called when the scan completes
        /// </summary>
        /// <param name="engine">ScanEngine instance</param>
        public delegate void ScanCompletedEventDelegate(IScanEngine engine);

        /// <summary>
        /// Event handler called when a scan cycle fails
        /// </summary>
        /// <param name="engine">ScanEngine instance</param>
        public delegate void ScanFailedEventDelegate(IScanEngine engine, ScanEngineError error);

        /// <summary>
        /// NetworksFound event raised when the engine has new results
        /// </summary>
        event NetworksFoundEventDelegate NetworksFound;

        /// <summary>
        /// ScanStarted event raised when the engine starts scanning for networks
        /// </summary>
        event ScanStartedEventDelegate ScanStarted;

        /// <summary>
        /// ScanCompleted event raised when the engine completes scanning
        /// </summary>
        event ScanCompletedEventDelegate ScanCompleted;

        /// <summary>
        /// Scan failed event
        /// </summary>
        event ScanFailedEventDelegate ScanFailed;

        /// <summary>
        /// Start scanning
        /// </summary>
        void Start();

        /// <summary>
        /// Stop scanning
        /// </summary>
        void Stop();

        /// <summary>
        /// Returns true if the engine is scanning
        /// </summary>
        bool IsRunning();
    }


    /// <summary>
    /// Band enumeration
    /// </summary>
    public enum Band
    {
        /// <summary>
        /// Unknown band
        /// </summary>
        Unknown,

        /// <summary>
        /// 2.4 GHz
        /// </summary>
        Band2GHz,

        /// <summary>
        /// 5.0 GHz
        /// </summary>
        Band5GHz,

        /// <summary>
        /// 6.0 GHz
        /// </summary>
        Band6GHz
    };

    /// <summary>
    /// Channel width enumeration
    /// </summary>
    public enum ChannelWidth
    {
        /// <summary>
        /// Unknown bandwidth
        /// </summary>
        Unknown,

        /// <summary>
        /// 20 MHz
        /// </summary>
        ChannelWidth20MHz,

        /// <summary>
        /// 40 MHz
        /// </summary>
        ChannelWidth40MHz,

        /// <summary>
        /// 80 MHz
        /// </summary>
        ChannelWidth80MHz,

        /// <summary>
        /// 160 MHz
        /// </summary>
        ChannelWidth160MHz,

        /// <summary>
        /// 80+80 MHz
        /// </summary>
        ChannelWidth80Plus80MHz,

        /// <summary>
        /// 320 MHz
        /// </summary>
        ChannelWidth320MHz
    }

    /// <summary>
    /// Mode the Beacon is transmitted in within a particular BSS
    /// </summary>
    /// <remarks>See IEEE802.11 2020 8.4.2.27.2 BSS Load element</remarks>
    public enum BeaconMode
    {
        /// <summary>
        /// Transmitted. Beacon transmitted, which might be the Multiple BSSID Beacon
        /// sent by another BSS
        /// </summary>
        Transmitted = 0,

        /// <summary>
        /// Nontransmitted. Beacon sent as a Nontransmitted BSSID Profile
        /// </summary>
        Nontransmitted = 1
    }

    /// <summary>
    /// Fast Transition (FT) mode.
    /// </summary>
    /// <remarks>See IEEE802.11 2020 Standard, Table 9-153 FT Mode</remarks>
    public enum FastTransitionMode
    {
        /// <summary>
        /// Over the air FT mode
        /// </summary>
        OverTheAir = 0,

        /// <summary>
        /// Over the DS (Distribution System) FT mode
        /// </summary>
        OverTheDs = 1,

        /// <summary>
        /// Over the air FT mode. All cipher suites and AKM suites are included in the RSNEs of the
        /// FTies
        /// </summary>
        OverTheAirAdaptive = 2,

        /// <summary>
        /// Over the DS (Distribution System) FT mode. All cipher suites and AKM suites are included in the RSNEs of the FTies
        /// </summary>
        OverTheDsAdaptive = 3,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = int.MaxValue,
    }
}
