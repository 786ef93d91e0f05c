using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ManagedNativeWifi;
using static WiFiExplorer.Units;

namespace WiFiExplorer
{
    /// <summary>
    /// Scans through a wireless interface of this computer. Each cycle asks the interface to scan
    /// and hands on its BSS list as one ScanResults, until stopped or until the interface fails.
    /// </summary>
    public class ScanEngine : ScanEngineBase
    {
        public Guid InterfaceId { get; }

        private CancellationTokenSource? _cancellation;

        public ScanEngine(Guid interfaceId)
        {
            InterfaceId = interfaceId;
        }

        public override void Start()
        {
            if (!Begin())
                return;
            _cancellation = new CancellationTokenSource();

            OnScanStarted();
            var token = _cancellation.Token;
            Task.Run(() => Scan(token));
        }

        /// <summary>
        /// ScanCompleted is raised here, before Stop returns, since the main window unhooks its
        /// handlers right after.
        /// </summary>
        public override void Stop()
        {
            _cancellation?.Cancel();
            Complete();
        }

        private async Task Scan(CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    var interfaceInfo = NativeWifi.EnumerateInterfaces().FirstOrDefault(x => x.Id == InterfaceId);
                    if (interfaceInfo == null)
                    {
                        Fail(ScanEngineError.InterfaceNotFoundError);
                        return;
                    }
                    if (!interfaceInfo.IsRadioOn)
                    {
                        Fail(ScanEngineError.InterfaceTurnedOffError);
                        return;
                    }

                    await NativeWifi.ScanNetworksAsync(InterfaceId, TimeSpan.FromSeconds(Constants.ScanIntervalSeconds));

                    var results = new ScanResults(DateTime.UtcNow);
                    foreach (var bssNetwork in NativeWifi.EnumerateBssNetworks(InterfaceId))
                    {
                        foreach (var scanNetwork in ToScanNetworks(bssNetwork, results.Timestamp))
                        {
                            results.Add(scanNetwork);
                        }
                    }

                    OnNetworksFound(results);

                    await Task.Delay(TimeSpan.FromSeconds(Constants.ScanIntervalSeconds), token);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception);
                Fail(ScanEngineError.UnknownError);
            }
        }

        /// <summary>
        /// The record of a BSS list entry, built as a beacon's is (ScanNetwork.TryParsePacket),
        /// followed by the records derived from its Multiple BSSID profiles.
        /// </summary>
        private static List<ScanNetwork> ToScanNetworks(BssNetworkPack bssNetwork, DateTime seen)
        {
            // The device reports the frequency in kHz.
            var frequency = bssNetwork.Frequency / 1000;

            // Capability bit 4 is the Privacy bit; this is only a first guess at security.
            var securityMode = (bssNetwork.Capabilities & IeFields.CapabilityPrivacyMask) != 0 ? SecurityMode.Wep : SecurityMode.Open;

            var scanNetwork = new ScanNetwork(seen, bssNetwork.Bssid, string.Empty, bssNetwork.Timestamp,
                bssNetwork.Rssi, 0, frequency, FrequencyToChannel(frequency), ChannelWidth.Unknown,
                FrequencyToBand(frequency), securityMode, 0, null, 0, -1, -1, "",
                bssNetwork.BeaconInterval, bssNetwork.Capabilities, bssNetwork.IeData, true);

            var scanNetworks = new List<ScanNetwork>() { scanNetwork };
            // A malformed Multiple BSSID element must not cost the transmitted record.
            try
            {
                scanNetworks.AddRange(scanNetwork.GetNontransmittedNetworks());
            }
            catch (Exception exception)
            {
                Trace.Write(exception);
            }
            return scanNetworks;
        }

    }
}
