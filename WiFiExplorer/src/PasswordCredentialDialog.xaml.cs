using System.Windows;

namespace WiFiExplorer
{
    /// <summary>
    /// Asks for a user name and password. ShowDialog returns true on OK; the entries are then read
    /// from Username, Password and RememberPassword.
    /// </summary>
    public partial class PasswordCredentialDialog : Window
    {
        public string? Username => UsernameTextBox.Text;

        public string? Password => PasswordBox.Password;

        public bool RememberPassword => RememberPasswordCheckBox.IsChecked == true;

        public PasswordCredentialDialog(string message)
        {
            InitializeComponent();

            Title = Constants.AppName;
            MessageText.Text = message;
            UsernameTextBox.Focus();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
