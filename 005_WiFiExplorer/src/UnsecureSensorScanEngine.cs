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
    public class UnsecureSensorScanEngine : IScanEngine
    {
        public event IScanEngine.NetworksFoundEventDelegate? NetworksFound;
        public event IScanEngine.ScanStartedEventDelegate? ScanStarted;
        public event IScanEngine.ScanCompletedEventDelegate? ScanCompleted;
        public event IScanEngine.ScanFailedEventDelegate? ScanFailed;

        public Sensor Sensor { get; }

        private readonly object _lock = new();
        private bool _isRunning;
        private TcpClient? _client;

        public UnsecureSensorScanEngine(Sensor sensor)
        {
            Sensor = sensor;
        }

        public void Start()
        {
            lock (_lock)
            {
                if (_isRunning)
                    return;
                _isRunning = true;
                _client = new TcpClient();
            }

            var client = _client;
            Task.Run(async () =>
            {
                try
                {
                    await client.ConnectAsync(Sensor.Hostname, Sensor.Port);
                    if (!IsRunning())
                        return;

                    ScanStarted?.Invoke(this);
                    SensorScanEngine.ReadCapture(client.GetStream(), results =>
                    {
                        if (IsRunning())
                            NetworksFound?.Invoke(this, results);
                    });

                    if (Finish())
                        ScanCompleted?.Invoke(this);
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
        public void Stop()
        {
            _client?.Close();
            if (Finish())
                ScanCompleted?.Invoke(this);
        }

        public bool IsRunning()
        {
            lock (_lock)
            {
                return _isRunning;
            }
        }

        /// <summary>
        /// Ends the scan; ScanCompleted goes first so that the main window, which stops the scan
        /// when told of the failure, has not unhooked it yet.
        /// </summary>
        private void Fail(ScanEngineError error)
        {
            if (Finish())
            {
                ScanCompleted?.Invoke(this);
                ScanFailed?.Invoke(this, error);
            }
        }

        /// <summary>
        /// Returns true for the one caller that ends the running scan.
        /// </summary>
        private bool Finish()
        {
            lock (_lock)
            {
                var wasRunning = _isRunning;
                _isRunning = false;
                return wasRunning;
            }
        }
    }
}
