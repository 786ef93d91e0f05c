// Stand-in for the ManagedNativeWifi library (the Windows Native Wifi API), written for this
// project from its callers (MainWindow, InterfaceScanModeItem, ScanEngine): the values the device
// reports. Each holds what its maker handed in and nothing else.
using System;
using System.Collections.Generic;

namespace ManagedNativeWifi
{
    /// <summary>
    /// A wireless interface of the machine.
    /// </summary>
    public class InterfaceInfo
    {
        public Guid Id { get; init; }

        public string Description { get; init; } = string.Empty;

        /// <summary>
        /// False when the interface's radio is turned off, and it cannot scan.
        /// </summary>
        public bool IsRadioOn { get; init; } = true;
    }

    /// <summary>
    /// The connection of an interface; Id is the interface's.
    /// </summary>
    public class InterfaceConnectionInfo
    {
        public Guid Id { get; init; }

        public bool IsConnected { get; init; }

        public string Ssid { get; init; } = string.Empty;

        /// <summary>
        /// The BSSID (for a multi-link connection, the MLD address) as "AA:BB:CC:DD:EE:FF".
        /// </summary>
        public string Bssid { get; init; } = string.Empty;

        public bool IsSecure { get; init; }

        /// <summary>
        /// Rates in kbps.
        /// </summary>
        public int TransmitRate { get; init; }

        public int ReceiveRate { get; init; }

        public PhyType PhyType { get; init; }

        /// <summary>
        /// Channel of the connection, which GetConnectedChannelNumber reports.
        /// </summary>
        public int Channel { get; init; }

        public bool IsMultiLinkConnection { get; init; }

        public IReadOnlyList<ConnectionLink> Links { get; init; } = Array.Empty<ConnectionLink>();
    }

    /// <summary>
    /// One link of a (multi-link) connection.
    /// </summary>
    public class ConnectionLink
    {
        public int Channel { get; init; }

        /// <summary>
        /// Band in GHz: 2.4, 5 or 6.
        /// </summary>
        public float Band { get; init; }

        /// <summary>
        /// Channel width in MHz, 0 when unknown.
        /// </summary>
        public int Bandwidth { get; init; }
    }

    public enum PhyType
    {
        Unknown,
        Ht,
        Vht,
        He,
        Eht
    }

    /// <summary>
    /// An entry of an interface's BSS list: what the last scan heard of one BSS.
    /// </summary>
    public class BssNetworkPack
    {
        /// <summary>
        /// "AA:BB:CC:DD:EE:FF".
        /// </summary>
        public string Bssid { get; init; } = string.Empty;

        /// <summary>
        /// Signal strength in dBm.
        /// </summary>
        public int Rssi { get; init; }

        /// <summary>
        /// Center frequency in kHz.
        /// </summary>
        public int Frequency { get; init; }

        public int Channel { get; init; }

        /// <summary>
        /// Band in GHz: 2.4, 5 or 6.
        /// </summary>
        public float Band { get; init; }

        /// <summary>
        /// Beacon interval in time units (1024 µs).
        /// </summary>
        public int BeaconInterval { get; init; }

        public ushort Capabilities { get; init; }

        /// <summary>
        /// TSF timestamp of the beacon or probe response.
        /// </summary>
        public ulong Timestamp { get; init; }

        /// <summary>
        /// The information elements of the beacon or probe response.
        /// </summary>
        public byte[] IeData { get; init; } = Array.Empty<byte>();
    }

    public class InterfaceChangedEventArgs : EventArgs
    {
        public Guid InterfaceId { get; }

        public InterfaceChangedEventArgs(Guid interfaceId)
        {
            InterfaceId = interfaceId;
        }
    }
}
