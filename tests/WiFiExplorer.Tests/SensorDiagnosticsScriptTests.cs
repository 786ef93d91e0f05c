using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;
using Syrivo.RemoteAgent;
using Xunit;

/// <summary>
/// Runs the diagnostics script, read from the program's resource as SensorDiagnostics reads it,
/// on the loopback SSH sensor that tests/run.sh starts. That machine has no wireless interface,
/// its capture tool is the tcpdump stand-in of stubs/sensor, and its test user is not root.
/// </summary>
public class SensorDiagnosticsScriptTests
{
    private static string Setting(string name) =>
        Environment.GetEnvironmentVariable(name) ?? throw new InvalidOperationException(name + " is not set: run the tests through tests/run.sh");

    [Fact]
    public async Task DiagnosticsScriptPrintsALinePerCheckAndMarksTheFailedOnes()
    {
        var agent = new RemoteAgent(Setting("SENSOR_TEST_HOST"), uint.Parse(Setting("SENSOR_TEST_PORT")));
        agent.CredentialForAgent = a => new RemoteAgentCredential(Setting("SENSOR_TEST_USER"), Setting("SENSOR_TEST_PASSWORD"));
        Task<string>? output = null;
        var terminated = new TaskCompletionSource<int>();
        agent.ScriptStarted = (a, handle) => output = Task.Run(() => new StreamReader(new AnonymousPipeClientStream(PipeDirection.In, handle)).ReadToEnd());
        agent.ScriptTerminatedWithCode = (a, code, message) => terminated.SetResult(code);
        agent.ScriptFailedWithError = (a, error) => terminated.SetException(new Exception(error.ToString()));

        agent.RunScript(Encoding.ASCII.GetString(WiFiExplorer.Properties.Resources.RemoteDiagnosticsScript));
        int exitCode = await terminated.Task.WaitAsync(TimeSpan.FromSeconds(30));
        agent.StopScript();

        var lines = (await output!).Split('\n');
        Assert.Equal(0, exitCode);
        Assert.StartsWith("Sensor: ", lines[0]);
        Assert.Equal("[*x*] Wireless interface: none found", lines[1]);
        Assert.Matches(@"^\[ok\] Capture tool: /.*/tcpdump$", lines[2]);
        Assert.Matches(@"^\[(ok|--)\] Active scan tool: ", lines[3]);
        Assert.Equal($"[*x*] Rights: {Setting("SENSOR_TEST_USER")} is not root and tcpdump has no capture capabilities", lines[4]);
    }
}
