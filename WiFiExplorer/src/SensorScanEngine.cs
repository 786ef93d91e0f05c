using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Meziantou.Framework.Win32;
using PcapngUtils;
using PcapngUtils.Common;
using Syrivo.RemoteAgent;
using Syrivo.Sensor;

namespace WiFiExplorer
{
    /// <summary>
    /// Scans through a sensor reached over SSH: the capture script (Resources/CaptureScript.sh) runs
    /// there and writes what the sensor's wireless interface hears as pcap, and the networks in it
    /// are handed on once per scan interval. The script's exit code tells what failed.
    /// </summary>
    public class SensorScanEngine : ScanEngineBase
    {
        public Sensor Sensor { get; }

        private readonly RemoteAgent _agent;
        private Task? _reading;

        public SensorScanEngine(Sensor sensor)
        {
            Sensor = sensor;

            _agent = new RemoteAgent(Sensor.Hostname, Sensor.Port);
            _agent.ScriptStarted += RemoteAgent_ScriptStarted;
            _agent.ScriptTerminatedWithCode += RemoteAgent_ScriptTerminatedWithCode;
            _agent.ScriptFailedWithError += RemoteAgent_ScriptFailedWithError;
            _agent.CredentialForAgent += RemoteAgent_CredentialForAgent;
        }

        public override void Start()
        {
            if (!Begin())
                return;

            _agent.RunScript(CaptureScript());
        }

        /// <summary>
        /// Closing the connection ends the script: its capture tool's next write fails.
        /// ScanCompleted is raised here, before Stop returns, since the main window unhooks its
        /// handlers right after.
        /// </summary>
        public override void Stop()
        {
            _agent.StopScript();
            Complete();
        }

        /// <summary>
        /// The capture script, after the lines that give it the sensor's interface (empty for the
        /// first wireless one) and mode.
        /// </summary>
        private string CaptureScript()
        {
            using var resource = typeof(SensorScanEngine).Assembly.GetManifestResourceStream("CaptureScript.sh")!;
            using var reader = new StreamReader(resource);
            return $"INTERFACE='{Sensor.WlanInterface.Replace("'", "'\\''")}'\n" +
                   $"MODE={Sensor.Mode.ToString().ToLowerInvariant()}\n" +
                   reader.ReadToEnd();
        }

        #region RemoteAgent

        /// <summary>
        /// As SensorDiagnostics does: credentials are keyed by "host:port"; a stored entry is used
        /// without prompting, otherwise the user is asked and may have them remembered. A cancelled
        /// dialog returns null.
        /// </summary>
        public RemoteAgentCredential? RemoteAgent_CredentialForAgent(RemoteAgent agent)
        {
            var credentialName = CredentialName();
            var credential = CredentialManager.ReadCredential(credentialName);
            if (credential == null)
            {
                var dialog = new PasswordCredentialDialog($"Authentication required for {Sensor.Name}");
                // If no window is active, the dialog has no owner.
                dialog.Owner = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);

                bool? result = dialog.ShowDialog();
                if (result.GetValueOrDefault())
                {
                    if (dialog.RememberPassword)
                    {
                        CredentialManager.WriteCredential(credentialName, dialog.Username!, dialog.Password!, CredentialPersistence.LocalMachine);
                    }
                    return new RemoteAgentCredential(dialog.Username!, dialog.Password!);
                }
            }
            else if (credential.UserName is {} username &&
                     credential.Password is {} password)
            {
                return new RemoteAgentCredential(username, password);
            }

            return null;
        }

        public void RemoteAgent_ScriptStarted(RemoteAgent agent, string pipeHandleAsString)
        {
            OnScanStarted();

            // The pipe is read off the agent's thread, which is the one filling it.
            _reading = Task.Run(() =>
            {
                try
                {
                    ReadCapture(new AnonymousPipeClientStream(PipeDirection.In, pipeHandleAsString), OnNetworksFound);
                }
                catch (Exception exception)
                {
                    // What is no capture does not end by itself: the script is ended.
                    Trace.WriteLine(exception);
                    _agent.StopScript();
                    Fail(ScanEngineError.UnknownError);
                }
            });
        }

        /// <summary>
        /// The pipe is closed by now; its last networks are handed on before the scan ends.
        /// </summary>
        public void RemoteAgent_ScriptTerminatedWithCode(RemoteAgent agent, int exitCode, string message)
        {
            _reading?.Wait();
            _agent.StopScript();

            if (exitCode == 0)
            {
                Complete();
            }
            else
            {
                Fail(ErrorForExitCode(exitCode, message));
            }
        }

        public void RemoteAgent_ScriptFailedWithError(RemoteAgent agent, RemoteAgentError error)
        {
            switch (error)
            {
                case RemoteAgentError.HostnameResolutionError:
                    Fail(ScanEngineError.HostResolutionError);
                    break;
                case RemoteAgentError.InvalidCredentialsError:
                    // The main window starts the scan again to ask for other credentials, so
                    // stored ones that failed are forgotten.
                    CredentialManager.TryDeleteCredential(CredentialName());
                    Fail(ScanEngineError.InvalidCredentialsError);
                    break;
                case RemoteAgentError.UserCanceledError:
                    Fail(ScanEngineError.UserCanceledError);
                    break;
                // A connection that fails or drops shows as "Cannot connect".
                default:
                    Fail(ScanEngineError.UnknownError);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// The exit codes of the capture script (see its head). A sensor that wants its password
        /// changed refuses a session without a terminal, and OpenSSH says so.
        /// </summary>
        internal static ScanEngineError ErrorForExitCode(int exitCode, string message)
        {
            return exitCode switch
            {
                10 => ScanEngineError.InterfaceNotFoundError,
                11 => ScanEngineError.InterfaceNotAvailableError,
                12 => ScanEngineError.InsufficientPermissionsError,
                13 => ScanEngineError.ActiveModeNotAvailableError,
                14 => ScanEngineError.InternalError,
                _ => message.Contains("Password change required") ? ScanEngineError.PasswordExpiredError : ScanEngineError.UnknownError
            };
        }

        /// <summary>
        /// Reads a pcap stream until it ends and hands on, once per scan interval, the networks heard
        /// in it, each stamped with the interval's start, as a capture file is read in snapshots.
        /// A stream that ends part way ends the reading as its end does.
        /// </summary>
        internal static void ReadCapture(Stream stream, Action<ScanResults> networksFound)
        {
            var results = new ScanResults(DateTime.UtcNow);
            IReader? reader = null;
            try
            {
                reader = IReaderFactory.GetReader(stream);
                while (reader.ReadNextPacket(out LinkTypes linkType) is IPacket packet)
                {
                    if (ScanNetwork.TryParsePacket(packet, linkType, out var networks))
                    {
                        foreach (var network in networks!)
                        {
                            network.Seen = results.Timestamp;
                            results.Add(network);
                        }
                    }

                    if (DateTime.UtcNow - results.Timestamp >= TimeSpan.FromSeconds(Constants.ScanIntervalSeconds))
                    {
                        networksFound(results);
                        results = new ScanResults(DateTime.UtcNow);
                    }
                }
            }
            catch (EndOfStreamException exception)
            {
                Trace.WriteLine(exception);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                else
                    stream.Dispose();
            }

            if (results.Networks.Count > 0)
                networksFound(results);
        }


        private string CredentialName()
        {
            return $"{Sensor.Hostname}:{Sensor.Port}";
        }
    }
}
