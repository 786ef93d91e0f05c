/*
 * Shows a modal alert with up to three buttons, a badge chosen by AlertStyle, and a result that
 * names the button that closed it. The constructor sets the defaults: one default OK button and
 * empty texts. Callers or the static helpers then fill in texts and style, and ShowDialog blocks
 * until a click handler stores AlertResult and closes the window. OnSourceInitialized strips the
 * system menu from the native window before it appears. The fatal variant also ends the
 * application after the dialog returns.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using WiFiExplorer.Extensions;

namespace WiFiExplorer
{
    /// <summary>
    /// Interaction logic for AlertDialog.xaml
    /// </summary>
    public partial class AlertDialog : Window
    {
        #region External references
        /// <summary>
        /// GWL_STYLE selects the window style word for GetWindowLong and SetWindowLong; WS_SYSMENU
        /// is the bit that gives the title bar its system menu and close button.
        /// </summary>
        private const int GWL_STYLE = -16;

        private const uint WS_SYSMENU = 0x80000U;

        [DllImport("user32.dll")]
        private static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);
        #endregion

        #region Fields
        /// <summary>
        /// Converted once, when the class is first used, and shared by every dialog instance.
        /// </summary>
        private static readonly ImageSource WarningIcon = System.Drawing.SystemIcons.Warning.ToImageSource();
        private static readonly ImageSource InformationalIcon = System.Drawing.SystemIcons.Information.ToImageSource();
        private static readonly ImageSource ErrorIcon = System.Drawing.SystemIcons.Error.ToImageSource();
        #endregion

        #region Properties
        public static readonly DependencyProperty ShowSuppressionButtonProperty = DependencyProperty.Register("ShowSuppressionButton", typeof(bool), typeof(AlertDialog), new PropertyMetadata(false));
        /// <summary>
        /// AlertStyle_Changed runs only when the value changes, so a dialog left at the default
        /// None never calls it.
        /// </summary>
        public static readonly DependencyProperty AlertStyleProperty = DependencyProperty.Register("AlertStyle", typeof(AlertStyle), typeof(AlertDialog), new PropertyMetadata(AlertStyle.None, AlertStyle_Changed));

        /// <summary>
        /// Starts as None, so closing the window without a click reports no button.
        /// </summary>
        public AlertResult AlertResult { get; set; }

        public bool ShowSuppressionButton
        {
            get => (bool)GetValue(ShowSuppressionButtonProperty);
            set => SetValue(ShowSuppressionButtonProperty, value);
        }

        public AlertStyle AlertStyle
        {
            get => (AlertStyle)GetValue(AlertStyleProperty);
            set => SetValue(AlertStyleProperty, value);
        }

        /// <summary>
        /// Shows the one badge that matches the style; the XAML starts with all three collapsed.
        /// </summary>
        private static void AlertStyle_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AlertDialog alert = (AlertDialog)d;
            // None matches none of the three cases, so setting the style back to None hides all
            // three badges.
            alert.WarningIconImage.Visibility = alert.AlertStyle == AlertStyle.Warning ? Visibility.Visible : Visibility.Collapsed;
            alert.InformationIconImage.Visibility = alert.AlertStyle == AlertStyle.Information ? Visibility.Visible : Visibility.Collapsed;
            alert.ErrorIconImage.Visibility = alert.AlertStyle == AlertStyle.Error ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The native handle exists only from this point, so the style can't be edited earlier. AND
        /// with the complement clears just the one bit: a style of 0x16CF0000 becomes 0x16C70000.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            uint value = GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU;

            SetWindowLong(hwnd, GWL_STYLE, value);
            base.OnSourceInitialized(e);
        }
        #endregion

        #region Constructors
        public AlertDialog()
        {
            InitializeComponent();

            this.Title = Constants.AppName;
            WarningIconImage.Source = WarningIcon;
            InformationIconImage.Source = InformationalIcon;
            ErrorIconImage.Source = ErrorIcon;

            this.AlertResult = AlertResult.None;
            FirstButton.Content = "OK";
            // IsDefault lets Enter trigger the first button.
            FirstButton.IsDefault = true;
            SecondButton.Content = string.Empty;
            ThirdButton.Content = string.Empty;
            MessageText.Text = string.Empty;
            InformativeText.Text = string.Empty;

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns after the window closes; AlertResult is still None unless a button was clicked.
        /// </summary>
        public AlertResult ShowAlert()
        {
            ShowDialog();
            return AlertResult;
        }

        /// <summary>
        /// Fatal alerts end the app however the dialog is closed, the blank third button included.
        /// Without a supportUrl, the second button keeps an empty caption but still shuts down if
        /// clicked.
        /// </summary>
        public static void ShowFatalAlert(Window owner, string message, string informativeMessage, string supportUrl)
        {
            AlertDialog alert = new();
            alert.Owner = owner;
            alert.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            alert.FirstButton.Content = "Quit";
            if (supportUrl != null)
            {
                alert.SecondButton.Content = "Contact Support";
            }
            alert.MessageText.Text = message;
            alert.InformativeText.Text = informativeMessage;
            alert.AlertStyle = AlertStyle.Error;
            alert.ShowDialog();

            // Shutdown is called only after ShowDialog returns, so the dialog is already closed
            // when the app starts exiting.
            if (alert.AlertResult != AlertResult.SecondButton)
            {
                Application.Current.Shutdown();
            }
            else if (alert.AlertResult == AlertResult.SecondButton)
            {
                if (supportUrl != null)
                {
                    // The browser runs as a separate process, so it stays open after this app
                    // shuts down.
                    Process.Start(new ProcessStartInfo(supportUrl) { UseShellExecute = true });
                }

                Application.Current.Shutdown();
            }
        }

        public static AlertResult ShowErrorAlert(Window owner, string message, string informativeMessage)
        {
            // The nested initializers set Text on the existing MessageText and InformativeText
            // elements instead of replacing them; the buttons keep the constructor's single OK.
            AlertDialog alert = new()
            {
                Owner = owner,
                MessageText = { Text = message },
                InformativeText = { Text = informativeMessage },
                AlertStyle = AlertStyle.Error
            };
            alert.ShowDialog();

            return alert.AlertResult;
        }

        /// <summary>
        /// Returns FirstButton for okButton, which stays the default and answers Enter,
        /// SecondButton for cancelButton, and None when the window is closed without a click.
        /// </summary>
        public static AlertResult ShowConfirmationAlert(Window owner, string message, string information, string okButton = "Yes", string cancelButton = "Cancel")
        {
            AlertDialog alert = new()
            {
                Owner = owner
            };
            alert.FirstButton.Content = okButton;
            alert.SecondButton.Content = cancelButton;
            alert.MessageText.Text = message;
            alert.InformativeText.Text = information;
            alert.AlertStyle = AlertStyle.Warning;
            alert.ShowDialog();

            return alert.AlertResult;
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Each handler stores its result before Close so that the code after ShowDialog can read
        /// it.
        /// </summary>
        private void FirstButton_Click(object sender, RoutedEventArgs e)
        {
            AlertResult = AlertResult.FirstButton;
            Close();
        }

        private void SecondButton_Click(object sender, RoutedEventArgs e)
        {
            AlertResult = AlertResult.SecondButton;
            Close();
        }

        private void ThirdButton_Click(object sender, RoutedEventArgs e)
        {
            AlertResult = AlertResult.ThirdButton;
            Close();
        }
        #endregion
    }
}
