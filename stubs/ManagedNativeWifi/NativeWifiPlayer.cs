// Stand-in for the ManagedNativeWifi library (the Windows Native Wifi API), written for this
// project from its callers (MainWindow): the notifications of interface and connection changes,
// raised when NativeWifi.SetInterface hands in such a change.
using System;
using System.Collections.Generic;

namespace ManagedNativeWifi
{
    public class NativeWifiPlayer
    {
        private static readonly List<NativeWifiPlayer> Players = new();

        public event EventHandler<InterfaceChangedEventArgs>? InterfaceChanged;

        public event EventHandler? ConnectionChanged;

        public event EventHandler? LinkChanged;

        public NativeWifiPlayer()
        {
            lock (Players)
            {
                Players.Add(this);
            }
        }

        internal static void Raise(Action<NativeWifiPlayer> raise)
        {
            NativeWifiPlayer[] players;
            lock (Players)
            {
                players = Players.ToArray();
            }
            foreach (var player in players)
                raise(player);
        }

        internal void OnInterfaceChanged(Guid interfaceId) => InterfaceChanged?.Invoke(this, new InterfaceChangedEventArgs(interfaceId));

        internal void OnConnectionChanged() => ConnectionChanged?.Invoke(this, EventArgs.Empty);

        internal void OnLinkChanged() => LinkChanged?.Invoke(this, EventArgs.Empty);
    }
}
