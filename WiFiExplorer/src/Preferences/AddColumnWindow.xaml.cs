using System;
using System.Windows;
using System.Windows.Controls;
using WiFiExplorer.Models;

namespace WiFiExplorer.Preferences
{
    /// <summary>
    /// Asks for an element field ("dot11." identifier) and the name of its column. SelectedField is
    /// set only when the dialog is confirmed.
    /// </summary>
    public partial class AddColumnWindow : Window
    {
        public Dot11Field? SelectedField { get; private set; }

        public AddColumnWindow()
        {
            InitializeComponent();
        }

        private void InputTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only element fields become added columns: the profile page removes, and the main
            // window creates, "dot11" columns only.
            AddButton.IsEnabled = FieldTextBox.Text.Trim().StartsWith("dot11.", StringComparison.Ordinal) &&
                                  NameTextBox.Text.Trim().Length > 0;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedField = new Dot11Field(FieldTextBox.Text.Trim(), NameTextBox.Text.Trim());
            DialogResult = true;
        }
    }
}
