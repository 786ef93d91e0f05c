/*
 * Lets the user edit the annotations held by the shared AnnotationManager through a Telerik grid
 * bound directly to that manager, so every add, edit and removal changes the manager itself. The
 * constructor wires the grid's insert, edit and double-click events. Edits are checked only after
 * they are committed, so a rejected BSSID is undone by writing the old value back, and a duplicate
 * is resolved by removing the other annotation. Buttons and a context menu add rows, remove one or
 * all annotations, and import or export them as CSV files.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using WiFiExplorer.Providers;

namespace WiFiExplorer.Preferences
{
    public partial class AnnotationsPreferences : UserControl
    {
        public AnnotationsPreferences()
        {
            this.InitializeComponent();
            
            // The shared AnnotationManager itself is the items source; RemoveButton_Click casts
            // ItemsSource back to it.
            AnnotationsGridView.ItemsSource = AnnotationManager.SharedManager;
            // Keyboard commands for this grid come from the CustomKeyboardCommandProvider built
            // around it, not from the grid's defaults.
            AnnotationsGridView.KeyboardCommandProvider = new CustomKeyboardCommandProvider(AnnotationsGridView);
            AnnotationsGridView.GridLinesVisibility = GridLinesVisibility.None;
            // CellEditEnded fires after the new value is already in the item, which is why its
            // checks revert by assigning OldData rather than cancelling.
            AnnotationsGridView.CellEditEnded += AnnotationsGridView_CellEditEnded;
            AnnotationsGridView.PreparingCellForEdit += AnnotationsGridView_PreparingCellForEdit;
            AnnotationsGridView.AddingNewDataItem += AnnotationsGridView_AddingNewDataItem;
            AnnotationsGridView.PreviewMouseDoubleClick += AnnotationsGridView_PreviewMouseDoubleClick;
        }

        /// <summary>
        /// Only a double-click inside a cell starts editing; headers and empty space have no
        /// GridViewCell parent.
        /// </summary>
        private void AnnotationsGridView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the innermost element that was hit, so the search walks up from it
            // to find an enclosing cell.
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (element != null)
            {
                GridViewCell cellElement = element.ParentOfType<GridViewCell>();
                if (cellElement != null)
                {
                    // BeginEdit acts on the grid's current cell, which the double-click has just
                    // made current.
                    AnnotationsGridView.BeginEdit();
                }
            }
        }

        private void AnnotationsGridView_AddingNewDataItem(object sender, GridViewAddingNewEventArgs e)
        {
            // New rows start with the placeholder BSSID "BSSID" and an empty value.
            Annotation item = new Annotation("BSSID", string.Empty);
            e.NewObject = item;
        }

        private void AnnotationsGridView_PreparingCellForEdit(object sender, GridViewPreparingCellForEditEventArgs e)
        {
            // Only text editors are adjusted: stretching fills the row height, and centering keeps
            // the text in line with the non-editing cells.
            TextBox textBox = e.EditingElement as TextBox;
            if (textBox != null)
            {
                textBox.VerticalAlignment = VerticalAlignment.Stretch;
                textBox.VerticalContentAlignment = VerticalAlignment.Center;
            }
        }

        private void AnnotationsGridView_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            // These column names must match the UniqueName of the grid columns; any other column's
            // edit is left as committed.
            if (e.Cell.Column.UniqueName == "BSSID")
            {
                object value = e.NewData;
                // A NewData that is not a string, including null, skips all checks.
                string bssid = value as string;
                if (bssid != null)
                {
                    // The trimmed copy is used only for the empty check and the duplicate lookup,
                    // and is not written back to the item.
                    bssid = bssid.Trim();
                    // A BSSID that is empty or only whitespace is rejected and the previous value
                    // restored.
                    if (bssid.Length == 0)
                    {
                        Annotation target = e.Cell.DataContext as Annotation;
                        if (target != null)
                        {
                            // Revert the edit
                            target.Bssid = e.OldData as string;
                        }
                    }
                    else
                    {
                        // Any exception from the lookup, the dialog or the removal is swallowed,
                        // and the edit stays as committed.
                        try
                        {
                            value = e.Cell.DataContext;
                            Annotation target = value as Annotation;
                            if (target != null)
                            {
                                // With no other annotation for this BSSID, the edit stands without
                                // a prompt.
                                Annotation item = AnnotationManager.SharedManager.FirstOrDefault(a => a != target && a.Bssid == bssid);
                                if (item != null)
                                {
                                    AlertResult result = AlertDialog.ShowConfirmationAlert(Window.GetWindow(this), $"Another annotation already exists for the BSSID \"{bssid}.\" Do you want to replace it?", "This operation cannot be undone.", "Replace", "Cancel");
                                    // Replace removes the other annotation and keeps this edit;
                                    // Cancel restores the old BSSID.
                                    if (result == AlertResult.FirstButton)
                                    {
                                        // FirstOrDefault has already finished enumerating, so
                                        // removing from the manager here does not disturb an
                                        // ongoing enumeration.
                                        AnnotationManager.SharedManager.Remove(item);
                                    }
                                    else
                                    {
                                        // Revert the edit
                                        target.Bssid = e.OldData as string;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            else if (e.Cell.Column.UniqueName == "Value")
            {
                // Any non-null string is accepted, including an empty one.
                string value = e.NewData as string;
                // A null NewData leaves the existing value unchanged.
                if (value != null)
                {
                    Annotation target = e.Cell.DataContext as Annotation;
                    if (target != null)
                    {
                        target.Value = value;
                    }
                }
            }
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // BeginInsert raises AddingNewDataItem, whose handler supplies the placeholder
            // annotation for the new row.
            AnnotationsGridView.BeginInsert();
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // The confirmation is shown before the selection is checked, so with nothing selected,
            // choosing Yes removes nothing.
            AlertResult result = AlertDialog.ShowConfirmationAlert(Window.GetWindow(this), "Are you sure you want to remove the selected annotations?", "This operation cannot be undone.", "Yes", "Cancel");
            if (result == AlertResult.FirstButton)
            {
                // Only the single SelectedItem is removed.
                Annotation target = AnnotationsGridView.SelectedItem as Annotation;
                if (target != null)
                {
                    // The cast relies on ItemsSource still being the manager that the constructor
                    // assigned.
                    AnnotationManager itemsSource = (AnnotationManager)AnnotationsGridView.ItemsSource;
                    itemsSource.Remove(target);
                }
            }
        }

        /// <summary>
        /// A left click opens the button's context menu, placed at the button.
        /// </summary>
        private void MoreButton_Click(object sender, RoutedEventArgs e)
        {
            Button target = sender as Button;
            if (target != null)
            {
                ContextMenu contextMenu = target.ContextMenu;
                contextMenu.PlacementTarget = target;
                contextMenu.IsOpen = true;
                // Marking the click handled stops it from routing further once the menu is open.
                e.Handled = true;
            }
        }

        /// <summary>
        /// The right-button release is marked handled; the menu is opened by MoreButton_Click
        /// instead.
        /// </summary>
        private void MoreButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Other buttons pass through unchanged.
            if (e.ChangedButton == MouseButton.Right)
            {
                e.Handled = true;
            }
        }

        private void ImportMenuItem_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog
            {
                Filter = "CSV file (*.csv)|*.csv"
            };

            // ShowDialog returns bool?, so only an explicit confirmation continues.
            if (ofd.ShowDialog() == true)
            {
                // Only the chosen path is passed on; reading the CSV and merging it into the
                // annotations is left to AnnotationManager.Load.
                AnnotationManager.SharedManager.Load(ofd.FileName);
            }
        }

        private void ExportMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog
            {
                Filter = "CSV file (*.csv)|*.csv"
            };

            // As with import, cancelling the dialog or closing it returns false or null, and
            // nothing is written.
            if (sfd.ShowDialog() == true)
            {
                AnnotationManager.SharedManager.Save(sfd.FileName);
            }
        }

        private void RemoveAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // One confirmation covers the whole list, whatever is selected.
            AlertResult result = AlertDialog.ShowConfirmationAlert(Window.GetWindow(this), "Are you sure you want to remove all annotations?", "This operation cannot be undone.", "Yes", "Cancel");
            if (result == AlertResult.FirstButton)
            {
                // Clear empties the shared manager, so the grid bound to it empties too.
                AnnotationManager.SharedManager.Clear();
            }
        }
    }
}
