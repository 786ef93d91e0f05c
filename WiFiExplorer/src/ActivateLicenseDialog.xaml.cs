/*
 * Takes a license key, checks and activates it through the supplied TurboActivate instance on a
 * worker thread, and reports the outcome on the UI thread. IsActivating stays true while that work
 * runs. Success sets DialogResult to true and closes the dialog, and a failure shows its message
 * in ErrorMessage. The remaining buttons only open web pages in the default browser.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using wyDay.TurboActivate;

namespace WiFiExplorer
{
    public partial class ActivateLicenseDialog : Window
    {
        /// <summary>
        /// Supplied by the caller; the dialog only calls the key check and activation on it.
        /// </summary>
        private readonly TurboActivate TA;

        public static readonly DependencyProperty IsActivatingProperty = DependencyProperty.Register("IsActivating", typeof(bool), typeof(ActivateLicenseDialog), new PropertyMetadata(false));

        public bool IsActivating
        {
            get => (bool)GetValue(IsActivatingProperty);
            set => SetValue(IsActivatingProperty, value);
        }

        /// <summary>
        /// The extend-trial button stays visible only when showExtendTrial is true; Collapsed also
        /// frees its layout space.
        /// </summary>
        public ActivateLicenseDialog(TurboActivate ta, string cancelButtonTitle = "Cancel", bool showExtendTrial = false)
        {
            InitializeComponent();
            TA = ta;
            CancelButton.Content = cancelButtonTitle;
            ActivationMessage.Text = "Please enter your license key to activate WiFi Explorer Pro:";
            LicenseKeyTextBoxNotes.Text = "You can find your license key in the confirmation email you received after purchasing WiFi Explorer Pro.";
            if (!showExtendTrial)
            {
                ExtendTrialButton.Visibility = Visibility.Collapsed;
            }
        }

        private void ActivateButton_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps an earlier error from showing while the new attempt runs; Trim
            // drops spaces copied around the key.
            ErrorMessage.Text = string.Empty;
            ActivateLicense(LicenseKeyTextBox.Text.Trim());
        }

        private async void ActivateLicense(string licenseKey)
        {
            bool activated = false;
            string error = null;

            try
            {
                IsActivating = true;
                // The library calls run off the UI thread so the window stays responsive; results
                // come back through the captured activated and error locals.
                await Task.Run(delegate
                {
                    try
                    {
                        if (!TA.CheckAndSavePKey(licenseKey, TA_Flags.TA_SYSTEM))
                        {
                            error = "The product key is invalid or there's no product key.";
                        }
                        else
                        {
                            // Activate reports failure as TurboActivateException, so activated is
                            // set only after it returns.
                            TA.Activate();
                            activated = true;
                        }
                    }
                    catch (TurboActivateException ex)
                    {
                        // Only TurboActivateException is caught here; any other exception
                        // propagates through the await, the finally block still runs, and then the
                        // exception escapes this async void method with both activated and error
                        // unset.
                        error = ex.Message;
                    }
                });
            }
            finally
            {
                IsActivating = false;
                await Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                {
                    if (activated)
                    {
                        // Setting DialogResult throws unless the window was opened with
                        // ShowDialog.
                        DialogResult = true;
                        Close();
                    }
                    else if (error != null)
                    {
                        ErrorMessage.Text = error;
                    }
                }));
            }
        }

        private void BuyNowButton_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://www.vendor.example/") { UseShellExecute = true });
        }

        private void ExtendTrialButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the same address as Constants.SupportUrl; UseShellExecute hands it to the
            // default browser.
            Process.Start(new ProcessStartInfo("https://www.vendor.example/contact/") { UseShellExecute = true });
        }
    }
}
