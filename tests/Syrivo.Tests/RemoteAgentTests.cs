/*
 * Runs shell scripts on a test sensor over SSH through RemoteAgent and checks the callbacks it
 * raises: ScriptStarted hands over a pipe handle carrying the script's stdout,
 * ScriptTerminatedWithCode gives the exit code with the stderr text, and ScriptFailedWithError
 * reports connection faults. Each test sets the callbacks it needs before RunScript and waits on a
 * TaskCompletionSource with a timeout, so a callback that never comes fails the test instead of
 * hanging it.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using Syrivo.RemoteAgent;
using Xunit;

/// <summary>
/// Runs scripts on the loopback SSH sensor that tests/run.sh starts; its address and test user come
/// from the environment.
/// </summary>
public class RemoteAgentTests
{
    /// <summary>
    /// An unset variable stops the test with the variable's name rather than with a null further
    /// down.
    /// </summary>
    private static string Setting(string name) =>
        Environment.GetEnvironmentVariable(name) ?? throw new InvalidOperationException(name + " is not set: run the tests through tests/run.sh");

    private static RemoteAgent Agent(string? host = null, string? password = null, bool cancel = false)
    {
        var agent = new RemoteAgent(host ?? Setting("SENSOR_TEST_HOST"), uint.Parse(Setting("SENSOR_TEST_PORT")));
        // A null credential stands for the user cancelling, which FailuresReportTheirError expects
        // as UserCanceledError.
        agent.CredentialForAgent = a => cancel ? null! : new RemoteAgentCredential(Setting("SENSOR_TEST_USER"), password ?? Setting("SENSOR_TEST_PASSWORD"));
        return agent;
    }

    [Fact]
    public async Task ScriptOutputArrivesThroughThePipeAndItsExitCodeWithStderr()
    {
        var agent = Agent();
        Task<string>? output = null;
        var terminated = new TaskCompletionSource<(int, string)>();
        // The stdout pipe is read on a pool thread so the callback returns at once; ReadToEnd
        // completes only when the write end of the pipe closes.
        agent.ScriptStarted = (a, handle) => output = Task.Run(() => new StreamReader(new AnonymousPipeClientStream(PipeDirection.In, handle)).ReadToEnd());
        agent.ScriptTerminatedWithCode = (a, code, message) => terminated.SetResult((code, message));
        agent.ScriptFailedWithError = (a, error) => terminated.SetException(new Exception(error.ToString()));

        // Three lines to stdout, one to stderr and exit code 3, so each channel can be checked on
        // its own.
        agent.RunScript("for i in 1 2 3; do echo line $i; done; echo broken >&2; exit 3");
        var (exitCode, message) = await terminated.Task.WaitAsync(TimeSpan.FromSeconds(30));
        agent.StopScript();

        Assert.Equal("line 1\nline 2\nline 3\n", await output!);
        Assert.Equal(3, exitCode);
        Assert.Equal("broken\n", message);
    }

    [Fact]
    public async Task StopScriptEndsTheRunningScriptsOutput()
    {
        var agent = Agent();
        // Completes with the reading task itself, so the test knows the script has started before
        // it waits and stops it.
        var output = new TaskCompletionSource<Task<string>>();
        agent.ScriptStarted = (a, handle) => output.SetResult(Task.Run(() => new StreamReader(new AnonymousPipeClientStream(PipeDirection.In, handle)).ReadToEnd()));

        agent.RunScript("while true; do echo tick; sleep 0.3; done");
        var reading = await output.Task.WaitAsync(TimeSpan.FromSeconds(30));
        // At one tick every 0.3 s, several lines arrive before StopScript; the read can finish
        // only if stopping closes the pipe.
        await Task.Delay(1500);
        agent.StopScript();

        Assert.StartsWith("tick\n", await reading.WaitAsync(TimeSpan.FromSeconds(10)));
    }

    [Fact]
    public async Task AFinishedScriptsConnectionIsClosedAndNoErrorFollows()
    {
        var agent = Agent();
        // The marker is created by the remote script and checked locally, which works because the
        // sensor runs on this machine.
        var marker = Path.Combine(Path.GetTempPath(), "remote-agent-" + Guid.NewGuid());
        var terminated = new TaskCompletionSource<int>();
        var failed = new TaskCompletionSource<RemoteAgentError>();
        agent.ScriptTerminatedWithCode = (a, code, message) => terminated.SetResult(code);
        // TrySetResult keeps a second error from throwing inside the callback.
        agent.ScriptFailedWithError = (a, error) => failed.TrySetResult(error);

        // A second after the script ends, its session's sshd, if it still runs (not a zombie), is
        // killed, as a server drops an idle connection.
        agent.RunScript($"p=$PPID; (sleep 1; ps -o stat= -p $p | grep -qv Z && kill $p && touch {marker}) >/dev/null 2>&1 </dev/null & exit 0");
        // The script exits 0 at once while a detached background shell checks its parent a second
        // later; the marker appears only if that session process was still running and got killed.
        Assert.Equal(0, await terminated.Task.WaitAsync(TimeSpan.FromSeconds(30)));
        // Five seconds cover the one-second check with room to spare and give any late failure
        // callback time to arrive.
        await Task.Delay(5000);

        Assert.Equal((false, false), (File.Exists(marker), failed.Task.IsCompleted));
    }

    [Theory]
    [InlineData("password", RemoteAgentError.InvalidCredentialsError)]
    [InlineData("hostname", RemoteAgentError.HostnameResolutionError)]
    [InlineData("cancel", RemoteAgentError.UserCanceledError)]
    public async Task FailuresReportTheirError(string fault, RemoteAgentError expected)
    {
        // A .invalid name never resolves, a wrong password is refused by the server, and cancel
        // makes the credential callback return null.
        var agent = Agent(host: fault == "hostname" ? "no-such-sensor.invalid" : null,
                          password: fault == "password" ? "wrong" : null,
                          cancel: fault == "cancel");
        var failed = new TaskCompletionSource<RemoteAgentError>();
        agent.ScriptFailedWithError = (a, error) => failed.TrySetResult(error);
        // A started script means the fault went unnoticed; failing the task then ends the test at
        // once instead of at the timeout.
        agent.ScriptStarted = (a, handle) => failed.TrySetException(new Exception("script started"));

        agent.RunScript("true");

        Assert.Equal(expected, await failed.Task.WaitAsync(TimeSpan.FromSeconds(30)));
    }
}
