/*
 * Runs a diagnostics script on a remote sensor through a RemoteAgent and shows the output in a
 * rich text box. The constructor creates one agent per window, and RunDiagnostics, called on
 * Loaded and by Run Again, resets the output and starts the script. The agent asks for credentials
 * through RemoteAgent_CredentialForAgent, then reports a start with a pipe handle whose lines are
 * streamed in, or a failure or exit code. Those results reach the UI through
 * Dispatcher.BeginInvoke, and IsRunning stays true until Stop.
 */
using FontAwesome5;
using Syrivo.RemoteAgent;
using Syrivo.Sensor;
using Meziantou.Framework.Win32;
using System;
using System.IO.Pipes;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace WiFiExplorer.Preferences;

/// <summary>
/// Interaction logic for SensorDiagnostics.xaml
/// </summary>
public partial class SensorDiagnostics
{
	/// <summary>
	/// Defaults to false; it is set true when a run starts and false again in Stop.
	/// </summary>
	public static readonly DependencyProperty IsRunningProperty =
		DependencyProperty.Register("IsRunning", typeof(bool), typeof(SensorDiagnostics), new PropertyMetadata(false));

	private readonly Sensor _sensor;
	private RemoteAgent? _agent;
	public bool IsRunning
	{
		get => (bool) GetValue(IsRunningProperty);
		set => SetValue(IsRunningProperty, value);
	}
		
	const int GWL_STYLE = -16;
	const uint WS_SYSMENU = 0x00080000;
	
	[DllImport("user32.dll")]
	static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

	[DllImport("user32.dll")]
	static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);
	
	protected override void OnSourceInitialized(EventArgs e)
	{
		var hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
		uint windowStyle = GetWindowLong(hwnd, GWL_STYLE);
		// Clearing WS_SYSMENU removes the system menu and the title-bar buttons, including close;
		// this happens here because the window handle exists only from this point on.
		SetWindowLong(hwnd, GWL_STYLE, windowStyle & ~WS_SYSMENU);

		base.OnSourceInitialized(e);
	}
		
	public SensorDiagnostics(Sensor sensor)
	{
		InitializeComponent();

		Loaded += SensorDiagnostics_Loaded;
		_sensor = sensor;
		_agent = new RemoteAgent(_sensor.Hostname!, _sensor.Port);
		_agent.ScriptStarted += RemoteAgent_ScriptStarted;
		_agent.ScriptTerminatedWithCode += RemoteAgent_ScriptTerminatedWithCode;
		_agent.ScriptFailedWithError += RemoteAgent_ScriptFailedWithError;
		_agent.CredentialForAgent += RemoteAgent_CredentialForAgent;

		Block.SetLineHeight(OutputTextBox, 1);
		Title = "WiFi Explorer Pro";
		TitleLabel.Content = $"Run diagnostics on {_sensor.Name}:";
	}

	private void SensorDiagnostics_Loaded(object sender, RoutedEventArgs e)
	{
		RunDiagnostics();
	}

	public void RunDiagnostics()
	{
		IsRunning = true;
		var documentForScript = new FlowDocument();
		// AppendOutput writes only into a first block that is a Paragraph, so each run starts with
		// a new document holding one empty paragraph.
		documentForScript.Blocks.Add(new Paragraph());
		OutputTextBox.Document = documentForScript;
		// No newline is written here; the "OK" or starred error text from a later callback
		// finishes this line.
		AppendOutput($"Connecting over SSH to {_sensor.Hostname} on port {_sensor.Port}: ");
		var script = Encoding.ASCII.GetString(Properties.Resources.RemoteDiagnosticsScript);
		_agent!.RunScript(script);
	}

	public RemoteAgentCredential? RemoteAgent_CredentialForAgent(RemoteAgent agent)
	{
		var credentialName = CredentialName();
		// Credentials are keyed by hostname and port, so each sensor endpoint has its own stored
		// entry.
		var credential = CredentialManager.ReadCredential(credentialName);
		if (credential == null)
		{
			var dialog = new PasswordCredentialDialog($"Authentication required for {_sensor.Name}");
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

		// Null is returned when the dialog is cancelled, or when a stored credential lacks a user
		// name or password, in which case no dialog is shown.
		return null;
	}

	public void RemoteAgent_ScriptStarted(RemoteAgent agent, string pipeHandleAsString)
	{
		Dispatcher.BeginInvoke(() => AppendOutput($"OK{Environment.NewLine}"), DispatcherPriority.Background);

		Task.Run(() =>
		{
			// Reading happens off the UI thread, and each line is passed to the dispatcher because
			// the FlowDocument belongs to the UI thread.
			using var pipeClient = new AnonymousPipeClientStream(pipeHandleAsString);
			var sr = new StreamReader(pipeClient);

			try
			{
				while (!sr.EndOfStream)
				{
					var line = sr.ReadLine();
					if (line != null)
					{
						Dispatcher.BeginInvoke(() => AppendOutput($"{line}{Environment.NewLine}"), DispatcherPriority.Background);
					}
				}
			}
			catch (Exception)
			{
				// A read error ends the loop silently, and no completion text is written from
				// here.
				return;
			}
		});
	}

	public void RemoteAgent_ScriptFailedWithError(RemoteAgent agent, RemoteAgentError error)
	{
		Dispatcher.BeginInvoke(() =>
		{
			switch (error)
			{
				case RemoteAgentError.HostnameResolutionError:
					// The asterisks mark text that AppendOutput shows in red with the asterisks
					// removed.
					AppendOutput($"*no such hostname*{Environment.NewLine}");
					break;
				case RemoteAgentError.InvalidCredentialsError:
					AppendOutput($"*invalid credentials*{Environment.NewLine}");
					break;
				case RemoteAgentError.UserCanceledError:
					AppendOutput($"*canceled*{Environment.NewLine}");
					break;
				default:
					AppendOutput($"*failed*{Environment.NewLine}");
					break;
			}
			AppendOutput("Diagnostics completed.");
			Stop();
		}, DispatcherPriority.Background);
	}

	public void RemoteAgent_ScriptTerminatedWithCode(RemoteAgent agent, int exitCode, string message)
	{
		Dispatcher.BeginInvoke(() =>
		{
			if (exitCode != 0)
			{
				AppendOutput($"Diagnostics terminated with error: {exitCode}");
			}
			else
			{
				AppendOutput("Diagnostics completed.");
			}
			Stop();
		}, DispatcherPriority.Background);
	}

	private void AppendOutput(string line)
	{
		if (OutputTextBox.Document.Blocks.FirstBlock is Paragraph firstParagraph)
		{
			// The greedy pattern runs from the first to the last asterisk: "a *x* b *y*" gives "a
			// ", then "x* b *y" in red, since Trim drops only the outer asterisks, then an empty
			// tail.
			const string pattern = @"\*.*\*";
			var patternRegex = new Regex(pattern);

			var match = patternRegex.Match(line);
			if (match.Success)
			{
				firstParagraph.Inlines.Add(new Run(line[..match.Index]));
				firstParagraph.Inlines.Add(new Run(match.Value.Trim('*'))
				{
					Foreground = new SolidColorBrush(Colors.Red)
				});
				firstParagraph.Inlines.Add(new Run(line[(match.Index + match.Length)..]));
			}
			else
			{
				firstParagraph.Inlines.Add(new Run(line));
			}
			OutputTextBox.ScrollToEnd();
		}
	}

	private void Stop()
	{
		IsRunning = false;
	}

	private string CredentialName()
	{
		return $"{_sensor.Hostname}:{_sensor.Port}";
	}

	private void CopyToClipboardButton_Click(object sender, RoutedEventArgs e)
	{
		// Copies the whole document as plain text, which includes the red parts without their
		// asterisks.
		Clipboard.SetText(new TextRange(OutputTextBox.Document.ContentStart, OutputTextBox.Document.ContentEnd).Text);
	}

	private void RunAgainButton_Click(object sender, RoutedEventArgs e)
	{
		RunDiagnostics();
	}
}
