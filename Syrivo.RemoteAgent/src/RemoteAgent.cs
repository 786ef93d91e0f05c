/*
 * Runs a shell script on a remote host over SSH with a username and password, and streams the
 * script's standard output to the caller through an anonymous pipe. The caller sets the delegate
 * fields, then calls RunScript; credentials come from CredentialForAgent, and results come back
 * only through ScriptStarted, ScriptTerminatedWithCode or ScriptFailedWithError. A background
 * monitor polls the connection and reports a dropped link. StopScript, the monitor and the end of
 * each run set the shared _stopped flag, which ends the monitor loop and silences errors raised
 * while tearing down.
 */
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Net.Sockets;
using System.Threading.Tasks;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Syrivo.RemoteAgent
{
    public class RemoteAgentCredential
    {
        public string Username { get; private set; }
        public string Password { get; private set; }

        public RemoteAgentCredential(string username, string password)
        {
            Username = username;
            Password = password;
        }
    }

    public enum RemoteAgentError
    {
        UnknownError,
        HostnameResolutionError,
        ConnectionError,
        InvalidCredentialsError,
        UserCanceledError
    }

    public class RemoteAgent
    {
        /// <summary>
        /// RunScript treats a null credential, or having no handler at all, as the user cancelling.
        /// </summary>
        public delegate RemoteAgentCredential CredentialForAgentDelegate(RemoteAgent agent);
        public CredentialForAgentDelegate? CredentialForAgent;

        /// <summary>
        /// The string is the client handle of an outbound anonymous pipe. It is raised on the
        /// worker thread before any output is copied, so a handler that reads the pipe to its end
        /// inside the call would wait forever.
        /// </summary>
        public delegate void ScriptStartedDelegate(RemoteAgent agent, string pipeHandleAsString);
        public ScriptStartedDelegate? ScriptStarted;

        /// <summary>
        /// The message is the command's standard error text.
        /// </summary>
        public delegate void ScriptTerminatedWithCodeDelegate(RemoteAgent agent, int exitCode, string message);
        public ScriptTerminatedWithCodeDelegate? ScriptTerminatedWithCode;

        public delegate void ScriptFailedWithErrorDelegate(RemoteAgent agent, RemoteAgentError error);
        public ScriptFailedWithErrorDelegate? ScriptFailedWithError;

        public string Hostname { get; }
        public uint Port { get; }

        private SshClient? _sshClient;
        private SshCommand? _command;
        private bool _stopped = false;

        public RemoteAgent(string hostname, uint port)
        {
            this.Hostname = hostname;
            this.Port = port;
        }

        /// <summary>
        /// Being async void, this returns at the first await and cannot be awaited; each exception
        /// is caught below and turned into a delegate call.
        /// </summary>
        public async void RunScript(string script)
        {
            RemoteAgentCredential? creds = CredentialForAgent?.Invoke(this);
            if (creds == null)
            {
                ScriptFailedWithError?.Invoke(this, RemoteAgentError.UserCanceledError);
                return;
            }

            PasswordConnectionInfo connectionInfo = new(Hostname, (int)Port, creds.Username, creds.Password)
            {
                Timeout = TimeSpan.FromSeconds(10)
            };

            _stopped = false;

            _sshClient = new SshClient(connectionInfo);

            try
            {
                await Task.Run(() =>
                {
                    _sshClient.Connect();
                    // Started only after Connect succeeds, so the monitor's first check sees a
                    // live connection.
                    StartConnectionMonitor();

                    SshCommand command = _sshClient.CreateCommand(script);
                    IAsyncResult asyncResult = command.BeginExecute();
                    // Stored so StopScript can cancel the running command.
                    _command = command;

                    AnonymousPipeServerStream outputStream = new();
                    ScriptStarted?.Invoke(this, outputStream.GetClientHandleAsString());

                    try
                    {
                        // Blocks until the remote output ends. A copy error is only traced, and
                        // the finally block still closes the pipe and ends the command.
                        command.OutputStream.CopyTo(outputStream);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e);
                    }
                    finally
                    {
                        // Closing the server end lets the reader see the end of the stream.
                        outputStream.Close();
                        command.EndExecute(asyncResult);
                    }

                    // ExitStatus is nullable, and a null compares as false, so no termination is
                    // reported when the command produced no exit status.
                    if (command.ExitStatus >= 0)
                    {
                        ScriptTerminatedWithCode?.Invoke(this, command.ExitStatus.Value, command.Error);
                    }
                });
            }
            catch (SocketException exception)
            {
                // Errors caused by a deliberate stop are not reported.
                if (!_stopped)
                {
                    if (exception.SocketErrorCode == SocketError.HostNotFound)
                    {
                        ScriptFailedWithError?.Invoke(this, RemoteAgentError.HostnameResolutionError);
                    }
                    else
                    {
                        ScriptFailedWithError?.Invoke(this, RemoteAgentError.UnknownError);
                    }
                }
            }
            catch (SshAuthenticationException)
            {
                if (!_stopped)
                {
                    ScriptFailedWithError?.Invoke(this, RemoteAgentError.InvalidCredentialsError);
                }
            }
            catch (SshConnectionException)
            {
                if (!_stopped)
                {
                    ScriptFailedWithError?.Invoke(this, RemoteAgentError.ConnectionError);
                }
            }
            catch (Exception)
            {
                if (!_stopped)
                {
                    ScriptFailedWithError?.Invoke(this, RemoteAgentError.UnknownError);
                }
            }
            finally
            {
                // The run is over: the connection monitor stops and the connection is closed.
                _stopped = true;
                _sshClient.Disconnect();
            }
        }

        public async void StopScript()
        {
            // Set before disconnecting so the errors this causes in RunScript are ignored.
            _stopped = true;

            await Task.Run(() =>
            {
                if (_sshClient?.IsConnected == true)
                {
                    // Ending the command ends its output, which a disconnect alone does not.
                    _command?.CancelAsync();
                    _sshClient?.Disconnect();
                }
            });
        }

        private void StartConnectionMonitor()
        {
            Task.Run(async Task () =>
            {
                // Polls every 3000 ms, so a dropped link is noticed up to three seconds late.
                while (!_stopped && _sshClient?.IsConnected == true)
                {
                    await Task.Delay(3000);
                }

                // Reached without _stopped only when the connection dropped; StopScript then sets
                // _stopped, so RunScript's catch does not report the failure a second time.
                if (!_stopped)
                {
                    ScriptFailedWithError?.Invoke(this, RemoteAgentError.ConnectionError);
                    StopScript();
                }
            });
        }
    }
}
