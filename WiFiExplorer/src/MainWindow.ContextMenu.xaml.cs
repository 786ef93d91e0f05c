/*
 * Builds and handles the right-click menu of the networks grid, and fills the scan-mode combo box
 * and the custom filter bar. Each time the menu opens, NetworksGridViewContextMenu_Opened rebuilds
 * its items. Which items it adds depends on whether a data cell or a column header was clicked.
 * Each item keeps the clicked cell or column in its Tag, and NetworksGridViewContextMenu_ItemClick
 * chooses an action from the item's Name. A header click also stores ClickedColumnIndex, which the
 * column-visibility action reads later, and column layout changes that take effect are saved
 * through SaveGridToSelectedProfile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Syrivo.Sensor;
using ManagedNativeWifi;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using WiFiExplorer.Properties;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace WiFiExplorer
{
  public partial class MainWindow : Window
  {
    /// <summary>
    /// Rebuilds the menu from scratch on every open, because the same menu instance is reused and
    /// its items depend on what was clicked. A data cell takes precedence over a header; when
    /// neither was hit, or the cell belongs to the Color column, the menu stays empty.
    /// </summary>
    private void NetworksGridViewContextMenu_Opened(object sender, RoutedEventArgs e)
    {
      RadContextMenu menu = (RadContextMenu)sender;
      // Resets any height cap set at the end of a previous open, so the menu sizes to its new
      // content again.
      menu.Height = double.NaN;
      menu.MinWidth = 200;
      menu.Items.Clear();

      GridViewHeaderCell viewContextMenuHeaderCell = menu.GetClickedElement<GridViewHeaderCell>();
      GridViewCell viewContextMenuCell = menu.GetClickedElement<GridViewCell>();
      if (viewContextMenuCell != null)
      {
        // Column Content

        if (viewContextMenuCell.Column.UniqueName != "Color")
        {
          // Copy Field
          RadMenuItem menuItem;
          // The first item is a disabled title showing the clicked column's header.
          menuItem = new RadMenuItem();
          menuItem.Header = viewContextMenuCell.Column.Header;
          menuItem.IsEnabled = false;
          menu.Items.Add(menuItem);

          menu.Items.Add(new RadMenuSeparatorItem());

          // Apply Filter
          menuItem = new RadMenuItem();
          // Both filter items start disabled and are enabled below only for columns that support
          // filtering.
          menuItem.Header = "Apply as Filter";
          menuItem.Name = "ApplyFilter";
          menuItem.Tag = viewContextMenuCell;
          menuItem.IsEnabled = false;
          menu.Items.Add(menuItem);

          // Apply Filter and Negate
          menuItem = new RadMenuItem();
          menuItem.Header = "Apply as Filter and Negate";
          menuItem.Name = "ApplyFilterAndNegate";
          menuItem.Tag = viewContextMenuCell;
          menuItem.IsEnabled = false;
          menu.Items.Add(menuItem);

          // Indexes 2 and 3 are the two filter items, after the title at 0 and the separator at 1,
          // so reordering the items above breaks this. Filtering is enabled when the unique name
          // starts with "dot11." or Dot11NetFieldHelper recognises it.
          if (viewContextMenuCell.Column.UniqueName.StartsWith("dot11.") || Dot11NetFieldHelper.TryGetIdentifierForUniqueName(viewContextMenuCell.Column.UniqueName, out _))
          {
            // Apply Filter
            ((RadMenuItem)menu.Items[2]).IsEnabled = true;

            // Apply Filter and Negate
            ((RadMenuItem)menu.Items[3]).IsEnabled = true;
          }

          menu.Items.Add(new RadMenuSeparatorItem());

          // Copy Field
          menuItem = new RadMenuItem();
          menuItem.Header = "Copy Field";
          menuItem.Name = "CopyField";
          menuItem.Tag = viewContextMenuCell;
          menu.Items.Add(menuItem);

          menu.Items.Add(new RadMenuSeparatorItem());

          // Copy All Fields
          menuItem = new RadMenuItem();
          menuItem.Header = "Copy All Fields";
          menuItem.Name = "CopyAllFields";
          menuItem.Tag = viewContextMenuCell;
          menu.Items.Add(menuItem);

          // Copy All Fields and Names
          menuItem = new RadMenuItem();
          menuItem.Header = "Copy All Fields and Names";
          menuItem.Name = "CopyAllFieldsAndNames";
          menuItem.Tag = viewContextMenuCell;
          menu.Items.Add(menuItem);

          // Selects the clicked cell's row and makes it current, so the highlighted row matches
          // the one the menu acts on.
          GridViewRow row = NetworksGridView.GetRowForItem(viewContextMenuCell.DataContext);
          row.IsSelected = row.IsCurrent = true;
        }
      }
      else if (viewContextMenuHeaderCell != null)
      {
        // Column Header

        ClickedColumnIndex = viewContextMenuHeaderCell.Column.DisplayIndex;
        // Header items are added only for a column with a non-negative display index;
        // ClickedColumnIndex is stored either way.
        if (ClickedColumnIndex >= 0)
        {
          // Size column to fit

          RadMenuItem menuItem = new RadMenuItem();
          menuItem.Header = "Size Column to Fit";
          menuItem.Name = "AutoSizeColumn";
          menuItem.Tag = viewContextMenuHeaderCell.Column;
          menu.Items.Add(menuItem);

          // Size All Columns to Fit

          menuItem = new RadMenuItem();
          menuItem.Header = "Size All Columns to Fit";
          menuItem.Name = "AutoSizeAllColumns";
          menu.Items.Add(menuItem);

          menu.Items.Add(new RadMenuSeparatorItem());

          if (viewContextMenuHeaderCell.Column.UniqueName != "Color")
          {
            // Pin/Unpin column

            menuItem = new RadMenuItem();
            // The label reflects the column's current frozen state, and the click handler toggles
            // that same state.
            menuItem.Header = viewContextMenuHeaderCell.Column.IsFrozen ? "Unpin Column" : "Pin Column";
            menuItem.Name = "PinUnpinColumn";
            menuItem.Tag = viewContextMenuHeaderCell.Column;
            menu.Items.Add(menuItem);

            menu.Items.Add(new RadMenuSeparatorItem());

            // Hide column

            menuItem = new RadMenuItem();
            menuItem.Header = "Hide Column";
            menuItem.Name = "HideColumn";
            menuItem.Tag = viewContextMenuHeaderCell.Column;
            // The Bssid column cannot be hidden, here or through its entry in the column list
            // below.
            if (viewContextMenuHeaderCell.Column.UniqueName == "Bssid")
            {
              menuItem.IsEnabled = false;
            }
            menu.Items.Add(menuItem);

            // Rename column

            menuItem = new RadMenuItem();
            menuItem.Header = "Rename Column";
            menuItem.Name = "RenameColumn";
            menuItem.Tag = viewContextMenuHeaderCell.Column;
            menu.Items.Add(menuItem);

            menu.Items.Add(new RadMenuSeparatorItem());
          }

          // Columns
          List<RadMenuItem> columnMenuItems = new List<RadMenuItem>();
          // Lists every column except Color as a checkable item whose check mark shows whether the
          // column is visible. The Tag holds the column so the click handler can toggle it.
          foreach (GridViewColumn column in NetworksGridView.Columns)
          {
            if (column.UniqueName == "Color")
            {
              continue;
            }

            menuItem = new RadMenuItem();
            menuItem.Header = column.Header;
            menuItem.Name = "Column";
            menuItem.IsCheckable = true;
            menuItem.IsChecked = column.IsVisible;
            menuItem.Tag = column;
            if (column.UniqueName.Equals("Bssid"))
            {
              menuItem.IsEnabled = false;
            }
            columnMenuItems.Add(menuItem);
          }

          // Sorts by header text with ordinal comparison, so uppercase letters sort before
          // lowercase: for example, "Zone" comes before "channel".
          columnMenuItems.OrderBy(i => i.Header.ToString(), StringComparer.Ordinal).ToList().ForEach(i => menu.Items.Add(i));

          // Remove column

          if (viewContextMenuHeaderCell.Column.UniqueName.StartsWith("dot11"))
          {
            // Remove Column is offered only for columns whose unique name starts with "dot11",
            // without the trailing period required at the filter check.
            menu.Items.Add(new RadMenuSeparatorItem());

            menuItem = new RadMenuItem();
            menuItem.Header = "Remove Column";
            menuItem.Name = "RemoveColumn";
            menuItem.Tag = viewContextMenuHeaderCell.Column;
            menu.Items.Add(menuItem);
          }
        }
      }

      // Forces a layout pass so ActualHeight reflects the new items. A menu taller than the
      // virtual screen is capped to it, and the cap is cleared at the next open.
      menu.UpdateLayout();
      if (menu.ActualHeight > SystemParameters.VirtualScreenHeight)
      {
        menu.Height = SystemParameters.VirtualScreenHeight;
      }
    }

    /// <summary>
    /// Selects an action by the clicked item's Name, as set when the menu opened; events from
    /// sources other than menu items are ignored.
    /// </summary>
    private void NetworksGridViewContextMenu_ItemClick(object sender, RadRoutedEventArgs e)
    {
      if (e.OriginalSource is not RadMenuItem menuItem)
      {
        return;
      }

      if (menuItem.Name == "ApplyFilter")
      {
        // Reads the clicked row's value through the bound column; a null value passes a null text.
        // The only difference from the negated variant below is the last argument to ApplyFilter.
        GridViewCell cell = (GridViewCell)menuItem.Tag;
        if (cell.Column is GridViewBoundColumnBase boundColumn)
        {
          string text = null;
          var value = boundColumn.GetValueForItem(cell.DataContext);
          if (value != null)
          {
            text = value.ToString();
          }

          ApplyFilter(boundColumn.UniqueName, text, false);
        }
      }
      else if (menuItem.Name == "ApplyFilterAndNegate")
      {
        GridViewCell cell = (GridViewCell)menuItem.Tag;
        if (cell.Column is GridViewBoundColumnBase boundColumn)
        {
          string text = null;
          var value = boundColumn.GetValueForItem(cell.DataContext);
          if (value != null)
          {
            text = value.ToString();
          }

          ApplyFilter(boundColumn.UniqueName, text, true);
        }
      }
      else if (menuItem.Name == "CopyField")
      {
        if (menuItem.Tag is GridViewCell cell)
        {
          if (cell.Column is GridViewBoundColumnBase boundColumn)
          {
            // Only string values are copied, so a non-string cell value copies nothing. The check
            // mark is written out as "Present", and clipboard failures are swallowed so the click
            // simply has no effect.
            if (boundColumn.GetValueForItem(cell.DataContext) is string text)
            {
              try
              {
                Clipboard.SetText(text.Replace("✓", "Present"));
              }
              catch
              {
                // Ignore.
              }
            }
          }
        }
      }
      else if (menuItem.Name == "CopyAllFields")
      {
        if (menuItem.Tag is GridViewCell cell)
        {
          // Hands the row's data item to the helper, which decides which fields to copy.
          CopyVisibleFieldsToClipboard(cell.DataContext);
        }
      }
      else if (menuItem.Name == "CopyAllFieldsAndNames")
      {
        if (menuItem.Tag is GridViewCell cell)
        {
          CopyVisibleFieldsAndNamesToClipboard(cell.DataContext);
        }
      }
      else if (menuItem.Name == "AutoSizeColumn")
      {
        GridViewColumn column = (GridViewColumn)menuItem.Tag;

        // Switching to Auto and running a layout pass measures the content, and the measured
        // ActualWidth is then written back as a fixed width.
        column.Width = GridViewLength.Auto;
        NetworksGridView.UpdateLayout();
        column.Width = column.ActualWidth;

        SaveGridToSelectedProfile();
      }
      else if (menuItem.Name == "AutoSizeAllColumns")
      {
        // Columns without a header or hidden columns are skipped, and each remaining column gets
        // its own layout pass.
        foreach (GridViewColumn column in NetworksGridView.Columns)
        {
          if (column.Header != null && column.IsVisible)
          {
            column.Width = GridViewLength.Auto;
            NetworksGridView.UpdateLayout();
            column.Width = column.ActualWidth;
          }
        }

        SaveGridToSelectedProfile();
      }
      else if (menuItem.Name == "PinUnpinColumn")
      {
        GridViewColumn column = (GridViewColumn)menuItem.Tag;
        // Frozen columns occupy the first LeftFrozenColumnCount display positions. Unpinning moves
        // the column to the last frozen slot and shrinks the count, so it becomes the first
        // unfrozen column: with a count of 3, a column at index 0 moves to 2 and the count becomes
        // 2. Pinning moves it to the first unfrozen slot and grows the count: with a count of 2, a
        // column at 5 moves to 2 and the count becomes 3.
        if (column.IsFrozen)
        {
          NetworksGridView.ReorderColumns(column.DisplayIndex, NetworksGridView.LeftFrozenColumnCount - 1);
          NetworksGridView.LeftFrozenColumnCount--;
        }
        else
        {
          NetworksGridView.ReorderColumns(column.DisplayIndex, NetworksGridView.LeftFrozenColumnCount);
          NetworksGridView.LeftFrozenColumnCount++;
        }

        SaveGridToSelectedProfile();
      }
      else if (menuItem.Name == "HideColumn")
      {
        GridViewColumn column = (GridViewColumn)menuItem.Tag;

        column.IsVisible = false;

        // A hidden column no longer counts toward the frozen region, so the count shrinks to keep
        // the remaining frozen columns in place.
        if (column.IsFrozen)
        {
          NetworksGridView.LeftFrozenColumnCount--;
        }

        SaveGridToSelectedProfile();
      }
      else if (menuItem.Name == "RenameColumn")
      {
        GridViewColumn column = (GridViewColumn)menuItem.Tag;

        string prompt = "Enter the column's new name:";
        string oldName = column.Header?.ToString() ?? string.Empty;
        InputDialog dialog = new InputDialog(this, prompt, oldName)
        {
          Title = "Rename column",
        };
        bool? result = dialog.ShowDialog();
        if (result == true)
        {
          // A cancelled dialog or a name that is empty after trimming leaves the header unchanged.
          // A new name also resizes the column to fit, using the same Auto-then-fix sequence as
          // Size Column to Fit.
          string newName = dialog.Input.Trim();
          if (!string.IsNullOrEmpty(newName))
          {
            column.Header = newName;
            column.Width = GridViewLength.Auto;
            NetworksGridView.UpdateLayout();
            column.Width = column.ActualWidth;
            SaveGridToSelectedProfile();
          }
        }
      }
      else if (menuItem.Name == "Column")
      {
        GridViewColumn column = (GridViewColumn)menuItem.Tag;

        // A column that is shown again is moved just right of the header that opened the menu,
        // clamped to the last index. With 10 columns, a click at index 3 moves it to 4, and a
        // click at 9 gives min(10, 9) = 9.
        column.IsVisible = !column.IsVisible;

        if (column.IsVisible)
        {
          NetworksGridView.ReorderColumns(column.DisplayIndex, Math.Min(ClickedColumnIndex + 1, NetworksGridView.Columns.Count - 1));
        }
        else
        {
          if (column.IsFrozen)
          {
            NetworksGridView.LeftFrozenColumnCount--;
          }
        }

        SaveGridToSelectedProfile();
      }
      else if (menuItem.Name == "RemoveColumn")
      {
        GridViewColumn column = (GridViewColumn)menuItem.Tag;

        bool proceedWithRemoval = true;
        // The confirmation appears only while the suppression setting is off. The suppression
        // checkbox state is stored whichever button is pressed, so checking it and cancelling
        // still suppresses later prompts.
        if (!Settings.Default.SuppressRemoveColumnAlert)
        {
          AlertDialog alertDialog = new AlertDialog
          {
            Owner = this,
          };

          alertDialog.FirstButton.Content = "Remove";
          alertDialog.SecondButton.Content = "Cancel";

          alertDialog.MessageText.Text = $"Are you sure you want to remove the column {column.Header}?";
          alertDialog.InformativeText.Text = "This operation cannot be undone.";
          alertDialog.AlertStyle = AlertStyle.Warning;
          alertDialog.ShowSuppressionButton = true;

          AlertResult alertResult = alertDialog.ShowAlert();

          Settings.Default.SuppressRemoveColumnAlert = alertDialog.SuppressionButton.IsChecked == true;

          // Only the first button removes the column; Cancel or closing the dialog keeps it.
          if (alertResult != AlertResult.FirstButton)
          {
            proceedWithRemoval = false;
          }
        }

        if (proceedWithRemoval)
        {
          // Removal takes the column out of the grid's collection entirely, unlike hiding, and the
          // grid layout is then saved.
          NetworksGridView.Columns.Remove(column);
          SaveGridToSelectedProfile();
        }
      }
    }

    /// <summary>
    /// Fills the combo box with a header and one entry per wireless interface, a separator, the
    /// same for sensors, a separator, and a Manage Sensors entry. A section with nothing found gets
    /// a "None" header instead. The previously used interface or sensor is then selected again.
    /// </summary>
    private void ComposeScanModeComboBox()
    {
      string lastUsedScanItemId = Settings.Default.LastUsedScanItemId;

      ScanModeComboBox.Visibility = Visibility.Visible;

      bool hasInterfaces = false;
      bool hasSensors = false;

      List<object> items = new List<object>();

      // Wireless Interfaces
      try
      {
        // Failures while enumerating interfaces are traced. Entries added before the failure are
        // kept, and the "None" header appears only if none were added; sensor enumeration has no
        // such handling.
        foreach (InterfaceInfo interfaceInfo in NativeWifi.EnumerateInterfaces())
        {
          if (!hasInterfaces)
          {
            items.Add(new HeaderScanModeItem("Wireless Interfaces"));
            hasInterfaces = true;
          }

          items.Add(new InterfaceScanModeItem(interfaceInfo));
        }
      }
      catch (Exception ex)
      {
        Trace.Write(ex);
      }

      if (!hasInterfaces)
      {
        items.Add(new HeaderScanModeItem("Wireless Interfaces: None"));
      }

      items.Add(new Separator());

      // Sensors
      foreach (Sensor sensor in SensorManager.SharedManager.EnumerateSensors())
      {
        if (!hasSensors)
        {
          items.Add(new HeaderScanModeItem("Sensors"));
          hasSensors = true;
        }

        items.Add(new SensorScanModeItem(sensor));
      }

      if (!hasSensors)
      {
        items.Add(new HeaderScanModeItem("Sensors: None"));
      }

      items.Add(new Separator());
      items.Add(new ScanModeItem("Manage Sensors…") { UniqueName = "ManageSensors" });

      foreach (var item in items)
      {
        ScanModeComboBox.Items.Add(item);
      }

      // Only interface and sensor entries are matched, by comparing their Id's string form with
      // the saved id. If there is no match, the first interface is used; with no interfaces,
      // nothing is selected, even when sensors exist.
      ScanModeItem lastUsedItem = items.OfType<ScanModeItem>().FirstOrDefault(x => (x is InterfaceScanModeItem || x is SensorScanModeItem) && x.Id.ToString() == lastUsedScanItemId);
      if (lastUsedItem == null)
      {
        // The last used interface is not available anymore. Pick the 1st available interface.
        lastUsedItem = items.OfType<InterfaceScanModeItem>().FirstOrDefault();
      }
      ScanModeComboBox.SelectedItem = lastUsedItem;

      // The handler is attached after the initial selection is set, so restoring the saved
      // selection does not run it.
      ScanModeComboBox.SelectionChanged += ScanModeComboBox_SelectionChanged;
    }

    /// <summary>
    /// Rebuilds the filter bar from FilterManager, showing each filter marked Show as a toggle
    /// button. Filters that do not fit in CustomFiltersGrid's width go to an overflow menu. The
    /// previously checked filter stays selected if it still exists, and CustomFilter is updated to
    /// match.
    /// </summary>
    private void ComposeCustomFiltersPanel()
    {
      // Hide the separator; we'll show it only if there is at least one filter to show.
      CustomFiltersSeparator.Visibility = Visibility.Collapsed;

      Filter currentSelectedFilter = null;
      List<Filter> overflowFilters = new List<Filter>();

      // Get the currently selected filter from the checked toggle button in the panel.
      currentSelectedFilter = CustomFiltersPanel.ChildrenOfType<System.Windows.Controls.Primitives.ToggleButton>().FirstOrDefault(button => button.IsChecked == true)?.Tag as Filter;
      // The selection is read from the existing buttons and overflow menu before both are replaced
      // below; reversing that order would lose it.
      if (currentSelectedFilter == null)
      {
        // Get the currently select filter from the overflow menu.
        currentSelectedFilter = CustomFiltersOverflowButton.ContextMenu?.Items.OfType<MenuItem>().FirstOrDefault(item => item.IsChecked)?.Tag as Filter;
      }

      // Check if the currently selected filter is part of the current list of filters,
      // in case the filter was edited or removed.
      if (!FilterManager.SharedManager.EnumerateFilters().Contains(currentSelectedFilter))
      {
        // Clear the currently selected filter.
        currentSelectedFilter = null;
      }

      CustomFiltersPanel.Children.Clear();
      CustomFiltersOverflowButton.ContextMenu = new ContextMenu();
      CustomFiltersOverflowButton.Visibility = Visibility.Collapsed;
      // Keeps a running total that grows by each shown button's width plus right padding,
      // including buttons that overflow. Once the total reaches the grid width, that filter and
      // every later one overflow. With a grid 300 wide and buttons adding 120 each, the totals are
      // 140 and 260, which fit, then 380, which overflows.
      double requiredWidth = 20;
      foreach (Filter filter in FilterManager.SharedManager.EnumerateFilters())
      {
        if (filter.Show)
        {
          System.Windows.Controls.Primitives.ToggleButton button = new System.Windows.Controls.Primitives.ToggleButton();
          button.Content = filter.Label;
          button.Tag = filter;
          button.FontSize = 11;
          button.Style = (Style)Resources["FlatToggleButtonStyle"];
          button.Click += CustomFilterToggleButton_Click;

          // Compares by reference with the restored filter, so only that exact filter instance is
          // checked.
          if (button.Tag == currentSelectedFilter)
          {
            button.IsChecked = true;
          }

          CustomFiltersSeparator.Visibility = Visibility.Visible;
          // The button is measured and arranged before it is added to any panel, so its
          // ActualWidth is known when deciding where it goes.
          button.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
          button.Arrange(new System.Windows.Rect(0, 0, button.DesiredSize.Width, button.DesiredSize.Height));
          requiredWidth += button.ActualWidth + button.Padding.Right;
          if (requiredWidth >= CustomFiltersGrid.ActualWidth)
          {
            overflowFilters.Add(filter);
          }
          else
          {
            CustomFiltersPanel.Children.Add(button);
          }
        }
      }

      if (overflowFilters.Count > 0)
      {
        CustomFiltersOverflowButton.Visibility = Visibility.Visible;
        ContextMenu overflowMenu = new ContextMenu
        {
          MinWidth = 100,
        };
        foreach (Filter filter in overflowFilters)
        {
          MenuItem menuItem = new MenuItem
          {
            Header = filter.Label,
            Tag = filter,
            IsCheckable = true,
            IsChecked = currentSelectedFilter == filter,
          };
          // A resource reference rather than a fixed brush, so the foreground follows later
          // changes to that resource.
          menuItem.SetResourceReference(System.Windows.Controls.Control.ForegroundProperty, "Menu.Static.Foreground");
          menuItem.Click += CustomFiltersOverflowButtonContextMenu_ItemClick;
          overflowMenu.Items.Add(menuItem);
        }
        CustomFiltersOverflowButton.ContextMenu = overflowMenu;
      }
      else
      {
        CustomFiltersOverflowButton.Visibility = Visibility.Collapsed;
        CustomFiltersOverflowButton.ContextMenu = new ContextMenu();
      }

      // Refreshes the grid only when the selected filter's value differs from the active one. When
      // no filter remains selected, a non-empty CustomFilter is reset.
      if (currentSelectedFilter != null)
      {
        if (CustomFilter != currentSelectedFilter.Value)
        {
          CustomFilter = currentSelectedFilter.Value;
          NetworksGridView_Refresh();
        }
      }
      else if (CustomFilter != string.Empty)
      {
        ResetCustomFilter();
      }
    }
  }
}
