/*
 * Runs the three IScanEngine implementations. ScanEngine reads a local interface whose BSS entries
 * the test sets through NativeWifi.SetInterface. UnsecureSensorScanEngine reads a radiotap pcap
 * stream from a TCP server inside the test. SensorScanEngine connects over SSH to the host, port
 * and login taken from environment settings. Each test subscribes to the engine's events before
 * Start and waits on a TaskCompletionSource with a 30 second limit. The success cases must all
 * describe the same two networks, and the theory checks which ScanEngineError each failure
 * reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using ManagedNativeWifi;
using PcapngUtils.Common;
using PcapngUtils.Pcap;
using Syrivo.RemoteAgent;
using Syrivo.Sensor;
using WiFiExplorer;
using Xunit;

/// <summary>
/// The scan engines as the main window starts them: the local interface through the ManagedNativeWifi
/// stand-in, a sensor on a plain TCP port (a server of the test) and a sensor over SSH (the loopback
/// sensor of tests/run.sh, whose tcpdump is the stand-in in stubs/sensor streaming
/// SENSOR_TEST_CAPTURE).
/// </summary>
public class ScanEngineTests
{
    /// <summary>
    /// Two networks ordered by BSSID, each as BSSID, channel, frequency in MHz, RSSI and beacon
    /// interval. The pcap capture and the interface entries must both yield this same text.
    /// </summary>
    private const string Expected = "00:11:22:33:44:01 6 2437 -41 100|00:11:22:33:44:02 36 5180 -67 200";

    /// <summary>
    /// Throws InvalidOperationException naming the variable when it is unset, so a test run outside
    /// the script fails with a clear message.
    /// </summary>
    private static string Setting(string name) =>
        Environment.GetEnvironmentVariable(name) ?? throw new InvalidOperationException(name + " is not set: run the tests through tests/run.sh");

    /// <summary>
    /// Sorting by BSSID makes the text independent of the order in which the engine reports
    /// networks.
    /// </summary>
    private static string Describe(IEnumerable<ScanNetwork> networks) =>
        string.Join("|", networks.OrderBy(n => n.Bssid).Select(n => $"{n.Bssid} {n.Channel} {n.Frequency} {n.Rssi} {n.BeaconInterval}"));

    /// <summary>
    /// A radiotap pcap of a beacon and a probe response.
    /// </summary>
    private static byte[] Capture()
    {
        // PcapWriter writes to a path, so the capture goes through a temporary file that is read
        // back into memory and deleted.
        var path = Path.GetTempFileName();
        var writer = new PcapWriter(path, false, false, LinkTypes.LINKTYPE_IEEE802_11_RADIOTAP);
        // Timestamps one second apart. The second frame is a probe response with beacon interval
        // 200 on 5180 MHz.
        writer.WritePacket(new PcapPacket(1714564800, 0, Frames.Beacon("00:11:22:33:44:01", 2437, -41, "Kitchen", 6)));
        writer.WritePacket(new PcapPacket(1714564801, 0, Frames.Beacon("00:11:22:33:44:02", 5180, -67, "Office", 36, 200, probeResponse: true)));
        writer.Close();
        var bytes = File.ReadAllBytes(path);
        File.Delete(path);
        return bytes;
    }

    /// <summary>
    /// The engine's login is the test user's: its own comes from the Windows credential store or
    /// a dialog, neither of which runs here.
    /// </summary>
    private static SensorScanEngine SshEngine(string host, string wlanInterface, SensorMode mode = SensorMode.Auto)
    {
        // The sensor's port comes from SENSOR_TEST_PORT parsed as a ushort, and the SSH engine
        // captures on the interface it is given.
        var engine = new SensorScanEngine(new Sensor(Guid.Empty, "SSH sensor", host, ushort.Parse(Setting("SENSOR_TEST_PORT")), wlanInterface, mode));
        // Reflection reads the engine's private _agent field so its credential callback can be
        // replaced. If that field is renamed, GetField returns null and this helper fails at run
        // time.
        var agent = (RemoteAgent)typeof(SensorScanEngine).GetField("_agent", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(engine)!;
        agent.CredentialForAgent = a => new RemoteAgentCredential(Setting("SENSOR_TEST_USER"), Setting("SENSOR_TEST_PASSWORD"));
        return engine;
    }

    /// <summary>
    /// Runs a sensor engine to the end of its stream and returns the networks it found.
    /// </summary>
    private static async Task<string> NetworksUntilCompleted(IScanEngine engine)
    {
        var networks = new List<ScanNetwork>();
        var started = false;
        var completed = new TaskCompletionSource();
        // Handlers are attached before Start so that no event raised early is missed.
        engine.ScanStarted += e => started = true;
        engine.NetworksFound += (e, results) => networks.AddRange(results.Networks);
        engine.ScanCompleted += e => completed.TrySetResult();

        engine.Start();
        // WaitAsync throws TimeoutException if ScanCompleted has not fired within 30 seconds,
        // which fails the test.
        await completed.Task.WaitAsync(TimeSpan.FromSeconds(30));

        Assert.True(started);
        // Once the stream has ended and completion is reported, the engine must no longer report
        // itself running.
        Assert.False(engine.IsRunning());
        return Describe(networks);
    }

    [Fact]
    public async Task UnsecureSensorGivesTheNetworksOfItsStream()
    {
        // Port 0 lets the system choose a free port, which is read back from LocalEndpoint for the
        // sensor.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var server = Task.Run(async () =>
        {
            // Serves a single client: it writes the whole capture, then disposing the client
            // closes the connection, which ends the engine's stream.
            using var client = await listener.AcceptTcpClientAsync();
            await client.GetStream().WriteAsync(Capture());
        });

        var engine = new UnsecureSensorScanEngine(new Sensor(Guid.Empty, "TCP sensor", "127.0.0.1", (ushort)((IPEndPoint)listener.LocalEndpoint).Port));

        Assert.Equal(Expected, await NetworksUntilCompleted(engine));
        // Awaiting the server task surfaces any exception it threw.
        await server;
        listener.Stop();
    }

    [Fact]
    public async Task SshSensorGivesTheNetworksOfItsCaptureScript()
    {
        // The sensor's capture script streams the contents of the SENSOR_TEST_CAPTURE file, so the
        // same pcap the TCP test serves is written there.
        File.WriteAllBytes(Setting("SENSOR_TEST_CAPTURE"), Capture());

        Assert.Equal(Expected, await NetworksUntilCompleted(SshEngine(Setting("SENSOR_TEST_HOST"), "lo")));
    }

    [Fact]
    public async Task InterfaceGivesItsBssEntriesAsNetworks()
    {
        var interfaceInfo = new InterfaceInfo { Id = Guid.NewGuid(), Description = "Wi-Fi" };
        // An SSID element followed by element 3 holding 6. The first network's IeData must equal
        // these bytes exactly.
        byte[] ieData = [.. Frames.Ssid("Kitchen"), .. Frames.Element(3, 6)];
        // Frequencies are given in kHz here, so 2437000 must come out as the 2437 MHz in Expected.
        // Band 2.4 must map to Band2GHz.
        NativeWifi.SetInterface(interfaceInfo,
        [
            new BssNetworkPack { Bssid = "00:11:22:33:44:01", Rssi = -41, Frequency = 2437000, Channel = 6, Band = 2.4f, BeaconInterval = 100, Capabilities = 0x0411, Timestamp = 42, IeData = ieData },
            new BssNetworkPack { Bssid = "00:11:22:33:44:02", Rssi = -67, Frequency = 5180000, Channel = 36, Band = 5, BeaconInterval = 200, Capabilities = 0x0401, IeData = Frames.Ssid("Office") },
        ]);
        var engine = new ScanEngine(interfaceInfo.Id);
        var found = new TaskCompletionSource<ScanResults>();
        var completed = false;
        engine.NetworksFound += (e, results) => found.TrySetResult(results);
        engine.ScanCompleted += e => completed = true;

        engine.Start();
        // Only the first NetworksFound result is taken.
        var networks = (await found.Task.WaitAsync(TimeSpan.FromSeconds(30))).Networks;
        // The final assert expects ScanCompleted to have been raised by the time Stop returns.
        engine.Stop();

        Assert.Equal(Expected, Describe(networks));
        Assert.Equal(ieData, networks[0].IeData);
        // The timestamp 42 passes through unchanged. The two entries differ in their capabilities,
        // and the expected security modes differ with them: Wep for the first and Open for the
        // second.
        Assert.Equal((42UL, SecurityMode.Wep, Band.Band2GHz), (networks[0].Timestamp, networks[0].SecurityMode, networks[0].Band));
        Assert.Equal(SecurityMode.Open, networks[1].SecurityMode);
        Assert.True(completed);
    }

    /// <summary>
    /// An interface with its radio off, a TCP or SSH host that cannot resolve, an SSH interface
    /// that does not exist, and active mode asked of the loopback interface.
    /// </summary>
    [Theory]
    [InlineData("interface", "", SensorMode.Auto, ScanEngineError.InterfaceTurnedOffError)]
    [InlineData("tcp", "", SensorMode.Auto, ScanEngineError.HostResolutionError)]
    [InlineData("ssh", "lo", SensorMode.Auto, ScanEngineError.HostResolutionError)]
    [InlineData("ssh", "wlan-none", SensorMode.Auto, ScanEngineError.InterfaceNotFoundError)]
    [InlineData("ssh", "lo", SensorMode.Active, ScanEngineError.ActiveModeNotAvailableError)]
    public async Task FailuresReportTheirError(string engineKind, string wlanInterface, SensorMode mode, ScanEngineError expected)
    {
        // The failures that are no host's use the loopback sensor.
        var host = expected == ScanEngineError.HostResolutionError ? "no-such-sensor.invalid" : Setting("SENSOR_TEST_HOST");
        // The radio is off for every case, but only the interface engine reads this interface.
        var interfaceInfo = new InterfaceInfo { Id = Guid.NewGuid(), Description = "Wi-Fi", IsRadioOn = false };
        NativeWifi.SetInterface(interfaceInfo, []);
        IScanEngine engine = engineKind switch
        {
            "interface" => new ScanEngine(interfaceInfo.Id),
            "tcp" => new UnsecureSensorScanEngine(new Sensor(Guid.Empty, "TCP sensor", host, 19000)),
            _ => SshEngine(host, wlanInterface, mode),
        };
        var failed = new TaskCompletionSource<ScanEngineError>();
        engine.ScanFailed += (e, error) => failed.TrySetResult(error);

        engine.Start();

        Assert.Equal(expected, await failed.Task.WaitAsync(TimeSpan.FromSeconds(30)));
        // A failed engine must also stop running.
        Assert.False(engine.IsRunning());
    }
}
