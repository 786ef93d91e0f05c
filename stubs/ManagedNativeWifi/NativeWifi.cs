// Stand-in for the ManagedNativeWifi library (the Windows Native Wifi API), written for this
// project from its callers (MainWindow, ScanEngine). This machine has no Wi-Fi device: the
// interfaces, BSS lists and connections it reports are only those handed in through SetInterface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ManagedNativeWifi
{
    public static class NativeWifi
    {
        private static readonly object Lock = new();
        private static readonly List<InterfaceInfo> Interfaces = new();
        private static readonly Dictionary<Guid, BssNetworkPack[]> BssNetworks = new();
        private static readonly Dictionary<Guid, InterfaceConnectionInfo> Connections = new();

        /// <summary>
        /// Stands for the device: adds or replaces an interface with the BSS list its scans give and
        /// its connection, if any. A new interface raises InterfaceChanged, a new connection
        /// ConnectionChanged and other link values of the same connection LinkChanged.
        /// </summary>
        public static void SetInterface(InterfaceInfo interfaceInfo, IEnumerable<BssNetworkPack> bssNetworks,
            InterfaceConnectionInfo? connection = null)
        {
            bool added;
            InterfaceConnectionInfo? previous;
            lock (Lock)
            {
                added = Interfaces.RemoveAll(x => x.Id == interfaceInfo.Id) == 0;
                Interfaces.Add(interfaceInfo);
                BssNetworks[interfaceInfo.Id] = bssNetworks.ToArray();
                Connections.TryGetValue(interfaceInfo.Id, out previous);
                if (connection != null)
                    Connections[interfaceInfo.Id] = connection;
                else
                    Connections.Remove(interfaceInfo.Id);
            }

            if (added)
                NativeWifiPlayer.Raise(p => p.OnInterfaceChanged(interfaceInfo.Id));
            if (previous?.IsConnected != connection?.IsConnected || previous?.Bssid != connection?.Bssid)
                NativeWifiPlayer.Raise(p => p.OnConnectionChanged());
            else if (previous != connection)
                NativeWifiPlayer.Raise(p => p.OnLinkChanged());
        }

        public static IEnumerable<InterfaceInfo> EnumerateInterfaces()
        {
            lock (Lock)
            {
                return Interfaces.ToArray();
            }
        }

        public static IEnumerable<InterfaceConnectionInfo> EnumerateInterfaceConnections()
        {
            lock (Lock)
            {
                return Connections.Values.ToArray();
            }
        }

        /// <summary>
        /// The channel of the interface's connection, 0 when it has none.
        /// </summary>
        public static int GetConnectedChannelNumber(Guid interfaceId)
        {
            lock (Lock)
            {
                return Connections.TryGetValue(interfaceId, out var connection) && connection.IsConnected ? connection.Channel : 0;
            }
        }

        /// <summary>
        /// The BSS list of the interface's last scan; empty for an unknown interface.
        /// </summary>
        public static IEnumerable<BssNetworkPack> EnumerateBssNetworks(Guid interfaceId)
        {
            lock (Lock)
            {
                return BssNetworks.TryGetValue(interfaceId, out var bssNetworks) ? bssNetworks : Array.Empty<BssNetworkPack>();
            }
        }

        /// <summary>
        /// Asks the interface to scan and waits for the scan to end. Without a device there is
        /// nothing to wait for: the BSS list stays the one handed in.
        /// </summary>
        public static Task ScanNetworksAsync(Guid interfaceId, TimeSpan timeout)
        {
            return Task.CompletedTask;
        }
    }
}
