using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading.Tasks;
using Syrivo.Sensor;

namespace WiFiExplorer
{
    /// <summary>
    /// Scans through a sensor that streams its capture as pcap on a plain TCP port, with no login:
    /// the networks in the stream are handed on once per scan interval, as SensorScanEngine does.
    /// </summary>
    public class UnsecureSensorScanEngine : ScanEngineBase
    {
        public Sensor Sensor { get; }

        private TcpClient? _client;

        public UnsecureSensorScanEngine(Sensor sensor)
        {
            Sensor = sensor;
        }

        public override void Start()
        {
            if (!Begin())
                return;
            _client = new TcpClient();

            var client = _client;
            Task.Run(async () =>
            {
                try
                {
                    await client.ConnectAsync(Sensor.Hostname, Sensor.Port);
                    if (!IsRunning())
                        return;

                    OnScanStarted();
                    SensorScanEngine.ReadCapture(client.GetStream(), OnNetworksFound);

                    Complete();
                }
                catch (Exception exception)
                {
                    // After Stop, the closed connection ends here without an error.
                    Trace.WriteLine(exception);
                    Fail(exception is SocketException { SocketErrorCode: SocketError.HostNotFound }
                        ? ScanEngineError.HostResolutionError
                        : ScanEngineError.UnknownError);
                }
            });
        }

        /// <summary>
        /// Closing the connection ends the reading. ScanCompleted is raised here, before Stop
        /// returns, since the main window unhooks its handlers right after.
        /// </summary>
        public override void Stop()
        {
            _client?.Close();
            Complete();
        }

    }
}
