using System.Windows;

namespace WiFiExplorer
{
    /// <summary>
    /// Asks for one line of text. ShowDialog returns true on OK; Input then holds the text.
    /// </summary>
    public partial class InputDialog : Window
    {
        public string Input => InputTextBox.Text;

        /// <summary>
        /// The box starts with the given text, selected, so typing replaces it.
        /// </summary>
        public InputDialog(Window owner, string prompt, string input)
        {
            InitializeComponent();

            Owner = owner;
            Title = Constants.AppName;
            PromptText.Text = prompt;
            InputTextBox.Text = input;
            InputTextBox.SelectAll();
            InputTextBox.Focus();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
