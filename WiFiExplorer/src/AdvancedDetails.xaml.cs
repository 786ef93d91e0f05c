/*
 * Shows the information elements of the selected Network as an expandable tree grid. It keeps
 * which rows are expanded and which row is selected across reloads by keying each row with a
 * slash-separated path built from the field and its parents. Setting Network subscribes to its
 * PropertyChanged and calls Reload, which refills Items, reapplies expansion from ExpandedItems
 * and reselects the earlier row; an "IeData" change runs the same reload. A search box filters
 * rows by FilterName, and a rebuilt-on-open context menu offers column sizing and visibility,
 * copying and expand/collapse, and posts column or filter requests through the notification
 * center. Grid look follows Settings.Default, and grid state is loaded in the constructor and
 * saved when the window closes.
 */
namespace WiFiExplorer
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Syrivo.Collections;
	using WiFiExplorer.Converters;
	using WiFiExplorer.Extensions;
	using WiFiExplorer.Properties;
	using Telerik.Windows.Controls;
	using Telerik.Windows.Controls.GridView;
	using Telerik.Windows.Controls.TreeListView;
	using Telerik.Windows.DragDrop;
	using Telerik.Windows.DragDrop.Behaviors;
	using Telerik.Windows.Data;
	using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

	/// <summary>
	/// Interaction logic for AdvancedDetails.xaml
	/// </summary>
	public partial class AdvancedDetails : UserControl
	{
		/// <summary>
		/// Dependency property that mirrors whether Network is non-null; the Network setter writes
		/// it, and it starts as false.
		/// </summary>
		public static readonly DependencyProperty IsNetworkSelectedProperty = DependencyProperty.Register("IsNetworkSelected", typeof(bool), typeof(AdvancedDetails), new PropertyMetadata(false));

		/// <summary>
		/// Backing field for Network; whichever instance is stored here has this control's
		/// Network_PropertyChanged subscribed to it.
		/// </summary>
		private Network _network;
		/// <summary>
		/// Paths from PathForItem of rows that are expanded. Matching is by path string, not by
		/// reference, so expansion can be reapplied after Reload even when the fields are different
		/// objects.
		/// </summary>
		private HashSet<String> ExpandedItems = new HashSet<string>();
		/// <summary>
		/// Last trimmed search text that was applied, so a text change that only adds or removes
		/// surrounding whitespace does not rebuild the filter.
		/// </summary>
		private string Filter = String.Empty;
		/// <summary>
		/// DisplayIndex of the column header last right-clicked, set when the context menu opens on
		/// a header.
		/// </summary>
		private int ClickedColumnIndex;

		public AdvancedDetails()
		{
			InitializeComponent();

			this.Items = new ObservableResettableCollection<InfoElementField>();

			// Converts the grid-lines setting to the grid's own enum; Default_PropertyChanged
			// repeats this when the setting changes.
			this.AdvancedDetailsTreeGrid.GridLinesVisibility = GridLinesVisibilityToTelerikGridLinesVisibilityConverter.Convert(Settings.Default.GridLinesVisibility);

			this.AdvancedDetailsTreeGrid.FontSize = Settings.Default.FontSize;
			// Row height tracks font size plus 12 of padding, e.g. a font size of 12 gives rows 24
			// high.
			this.AdvancedDetailsTreeGrid.RowHeight = this.AdvancedDetailsTreeGrid.FontSize + 12;

			this.AdvancedDetailsTreeGrid.DataLoaded += AdvancedDetailsTreeGrid_DataLoaded;
			this.AdvancedDetailsTreeGrid.Sorting += AdvancedDetailsTreeGrid_Sorting;
			this.AdvancedDetailsTreeGrid.RowIsExpandedChanged += AdvancedDetailsTreeGrid_RowIsExpandedChanged;
			this.AdvancedDetailsTreeGrid.SelectionChanged += AdvancedDetailsTreeGrid_SelectionChanged;
			this.AdvancedDetailsTreeGrid.IsSynchronizedWithCurrentItem = false;
			this.AdvancedDetailsTreeGrid.CanUserReorderColumns = false;

			// Restores saved grid state; the matching SaveState call runs in Window_Closing.
			this.AdvancedDetailsTreeGrid.LoadState();
			// Drag setup and the window-closing hook wait for Loaded because Window.GetWindow can
			// only find the host window once the control is in a window's tree.
			this.Loaded += AdvancedDetails_Loaded;

			// Set the hierarchy column which is always "InformationElement"
			this.SetHierarchyColumn();

			this.FooterLabel.Text = string.Empty;
			// Lets grid-lines and font-size settings apply live through Default_PropertyChanged.
			Settings.Default.PropertyChanged += Default_PropertyChanged;
			// Items stays the same instance for the control's lifetime; Reload changes its
			// contents rather than assigning a new source.
			this.AdvancedDetailsTreeGrid.ItemsSource = this.Items;

			// No network selected right now.
			this.FieldIdentifier.Visibility = Visibility.Collapsed;
		}

		public Network Network
		{
			get
			{
				return this._network;
			}
			set
			{
				// Reference comparison: assigning the same instance again causes no reload and no
				// second subscription.
				if (!ReferenceEquals(this._network, value))
				{
					if (this._network != null)
					{
						// Detach from the old network first so its later IeData changes no longer
						// reload this view.
						this._network.PropertyChanged -= this.Network_PropertyChanged;
					}

					this._network = value;
					this.IsNetworkSelected = this._network != null;
					// Clearing the selection before Reload means no earlier row is reselected when
					// switching networks; reselection by path only takes effect when the same
					// network reloads on an IeData change.
					this.AdvancedDetailsTreeGrid.SelectedItem = null;
					this.Reload();

					if (this._network != null)
					{
						// Attached after Reload, so later IeData changes on this network call
						// Reload.
						this._network.PropertyChanged += this.Network_PropertyChanged;
					}
				}
			}
		}

		/// <summary>
		/// Root fields of the current network; children are reached through each field's Subfields.
		/// </summary>
		public ObservableResettableCollection<InfoElementField> Items { get; }

		public bool IsNetworkSelected
		{
			get { return (bool)this.GetValue(IsNetworkSelectedProperty); }
			set { this.SetValue(IsNetworkSelectedProperty, value); }
		}

		/// <summary>
		/// Shows the selected field's Identifier below the grid, and hides that text when nothing
		/// is selected or the identifier is null or empty.
		/// </summary>
		void AdvancedDetailsTreeGrid_SelectionChanged(object sender, SelectionChangeEventArgs e)
		{
			var selectedItem = this.AdvancedDetailsTreeGrid.SelectedItem as InfoElementField;
			if (selectedItem != null)
			{
				this.FieldIdentifier.Text = selectedItem.Identifier;
			}
			else
			{
				this.FieldIdentifier.Text = string.Empty;
			}

			if (string.IsNullOrEmpty(this.FieldIdentifier.Text))
			{
				this.FieldIdentifier.Visibility = Visibility.Collapsed;
			}
			else
			{
				this.FieldIdentifier.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Updates the footer with how many root elements the grid currently shows, after
		/// filtering, against the total. Example: 20 items with 5 matching the search gives
		/// "Information Elements: 20, Displayed: 5 (25%)". The Count check avoids dividing by zero.
		/// </summary>
		void AdvancedDetailsTreeGrid_DataLoaded(object sender, EventArgs e)
		{
			if (this.Items.Count > 0)
			{
				int topLevelCount = (from object x in this.AdvancedDetailsTreeGrid.Items where ((InfoElementField)x).Parent == null select x).Count();

				double percent = (double)topLevelCount / this.Items.Count * 100;
				this.FooterLabel.Text = string.Format("Information Elements: {0}, Displayed: {1} ({2:0}%)",
													this.Items.Count,
													topLevelCount,
													percent);
			}
			else
			{
				this.FooterLabel.Text = string.Empty;
			}
		}

		/// <summary>
		/// Records a user expand or collapse under the row's path so Reload can restore it, and
		/// mirrors the state on field.IsExpanded, which the context menu reads to enable Expand
		/// Item and Collapse Item. Reload detaches this handler while it expands rows itself.
		/// </summary>
		void AdvancedDetailsTreeGrid_RowIsExpandedChanged(object sender, RowEventArgs e)
		{
			TreeListViewRow row = e.Row as TreeListViewRow;
			if (row != null)
			{
				InfoElementField field = row.Item as InfoElementField;
				if (field != null)
				{
					string path = this.PathForItem(field);
					if (row.IsExpanded)
					{
						this.ExpandedItems.Add(path);
						field.IsExpanded = true;
					}
					else
					{
						this.ExpandedItems.Remove(path);
						field.IsExpanded = false;
					}
				}
			}
		}

		/// <summary>
		/// A descending request becomes None, so header clicks alternate between ascending and
		/// unsorted.
		/// </summary>
		void AdvancedDetailsTreeGrid_Sorting(object sender, GridViewSortingEventArgs e)
		{
			if (e.NewSortingState == SortingState.Descending)
			{
				// Keep only two ways of sorting: ascending and none
				e.NewSortingState = SortingState.None;
			}
		}

		/// <summary>
		/// Roots use "UniqueId/Name". Bitfield children add their Value with colons trimmed, and
		/// other children add Name with colons trimmed and then Value. Example: root "48/RSN" with
		/// child Name "Version:" and Value "1" gives "48/RSN/Version/1". Trim('/') only removes
		/// separators at the ends. Because Value is part of the path, a changed value gives a
		/// different path, and that row's remembered state no longer matches.
		/// </summary>
		private string PathForItem(InfoElementField field)
		{
			if (field.Parent == null)
			{
				return string.Format("{0}/{1}", field.UniqueId, field.Name).Trim('/');
			}
			else
			{
				if (field is InfoElementBitfield)
				{
					return string.Format("{0}/{1}", this.PathForItem(field.Parent), field.Value.Trim(':')).Trim('/');
				}
				else
				{
					return string.Format("{0}/{1}/{2}", this.PathForItem(field.Parent), field.Name.Trim(':'), field.Value).Trim('/');
				}
			}
		}

		/// <summary>
		/// Reapplies grid lines or font size and row height when the matching setting changes;
		/// other settings are ignored.
		/// </summary>
		void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "GridLinesVisibility")
			{
				this.AdvancedDetailsTreeGrid.GridLinesVisibility = GridLinesVisibilityToTelerikGridLinesVisibilityConverter.Convert(Settings.Default.GridLinesVisibility);
			}
			else if (e.PropertyName == "FontSize")
			{
				this.AdvancedDetailsTreeGrid.FontSize = Settings.Default.FontSize;
				this.AdvancedDetailsTreeGrid.RowHeight = this.AdvancedDetailsTreeGrid.FontSize + 12;
			}
		}

		/// <summary>
		/// Rebuilds Items from the network and then reapplies remembered expansion and selection.
		/// </summary>
		private void Reload()
		{
			// Detached so that the ExpandHierarchyItem and CollapseHierarchyItem calls made below
			// are not recorded into ExpandedItems as user actions; it is reattached at the end.
			this.AdvancedDetailsTreeGrid.RowIsExpandedChanged -= this.AdvancedDetailsTreeGrid_RowIsExpandedChanged;

			if (this.Network != null && this.Network.InfoElementFields != null)
			{
				// The selection's path is taken before Reset while it still refers to the old
				// item; after Reset it is matched by path, so it works even when the new fields
				// are different objects.
				string pathToSelectedItem = null;
				var selectedItem = this.AdvancedDetailsTreeGrid.SelectedItem as InfoElementField;
				if (selectedItem != null)
				{
					pathToSelectedItem = this.PathForItem(selectedItem);
				}

				this.Items.Reset(this.Network.InfoElementFields);
				foreach (var element in this.Items)
				{
					this.ExpandAndSelectItems(element, pathToSelectedItem);
				}
			}
			else
			{
				// With no network or no fields the grid is emptied, but ExpandedItems is kept.
				this.Items.Clear();
			}

			this.AdvancedDetailsTreeGrid.RowIsExpandedChanged += this.AdvancedDetailsTreeGrid_RowIsExpandedChanged;
		}

		/// <summary>
		/// Recursive walk: selects the field whose path equals the saved one, and sets each
		/// expandable field expanded or collapsed by whether its path is in ExpandedItems. Children
		/// of collapsed fields are still visited, so deeper remembered states are set too; fields
		/// without subfields are only checked for selection.
		/// </summary>
		private void ExpandAndSelectItems(InfoElementField field, string pathToSelectedItem)
		{
			string path = this.PathForItem(field);

			// Search for item to select
			if (path == pathToSelectedItem)
			{
				this.AdvancedDetailsTreeGrid.SelectedItem = field;
			}

			// If item is expandable -> expand
			if (field.Subfields.Count > 0)
			{
				if (this.ExpandedItems.Contains(path))
				{
					this.AdvancedDetailsTreeGrid.ExpandHierarchyItem(field);
				}
				else
				{
					this.AdvancedDetailsTreeGrid.CollapseHierarchyItem(field);
				}

				// Lookup for the expanded item in my subfields
				foreach (InfoElementField element in field.Subfields)
				{
					this.ExpandAndSelectItems(element, pathToSelectedItem);
				}
			}
		}

		/// <summary>
		/// Only an "IeData" change reloads; a null PropertyName is ignored.
		/// </summary>
		private void Network_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != null && e.PropertyName.Equals("IeData"))
			{
				this.Reload();
			}
		}

		private void AdvancedDetails_Loaded(object sender, RoutedEventArgs e)
		{
			// Lets rows start a drag through OnTreeListViewRowDragInitialize.
			DragDropManager.AddDragInitializeHandler(this.AdvancedDetailsTreeGrid, OnTreeListViewRowDragInitialize);
			Window.GetWindow(this).Closing += new CancelEventHandler(Window_Closing);
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Persists grid state so the next LoadState in the constructor restores it.
			this.AdvancedDetailsTreeGrid.SaveState();
		}

		/// <summary>
		/// Rebuilds the grid filter from the trimmed search text. Descriptors are always cleared
		/// first, so empty text shows every row.
		/// </summary>
		private void TextBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
		{
			var searchText = this.SearchTextBox.Text.Trim();

			if (this.Filter != searchText)
			{
				this.Filter = searchText;
				this.AdvancedDetailsTreeGrid.FilterDescriptors.Clear();

				if (searchText.Length > 0)
				{
					// Suspending notifications makes adding the descriptor refilter the grid once,
					// on ResumeNotifications.
					this.AdvancedDetailsTreeGrid.FilterDescriptors.SuspendNotifications();

					FilterDescriptor filterDescriptor = new FilterDescriptor();
					filterDescriptor.Member = "FilterName";
					filterDescriptor.Operator = FilterOperator.Contains;
					filterDescriptor.Value = searchText;
					// A single case-insensitive substring match on each field's FilterName.
					filterDescriptor.IsCaseSensitive = false;

					this.AdvancedDetailsTreeGrid.FilterDescriptors.Add(filterDescriptor);

					this.AdvancedDetailsTreeGrid.FilterDescriptors.ResumeNotifications();
				}
			}
		}

		/// <summary>
		/// In the search box, Enter only drops focus and keeps the text; Escape clears the text,
		/// which removes the filter through TextChanged, and then drops focus. Both are marked
		/// handled.
		/// </summary>
		private void SearchGrid_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Handle keyboard input in the search area
			TextBox textBox = e.Source as TextBox;
			if (textBox != null)
			{
				if (e.Key == Key.Enter)
				{
					Keyboard.ClearFocus();
					e.Handled = true;
				}
				else if (e.Key == Key.Escape)
				{
					textBox.Text = string.Empty;
					Keyboard.ClearFocus();
					e.Handled = true;
				}
			}
		}

		private void ClearSearchButton_Click(object sender, RoutedEventArgs e)
		{
			// Setting empty text raises TextChanged, which removes the filter.
			this.SearchTextBox.Text = string.Empty;
		}

		#region Context Menu support

		/// <summary>
		/// Rebuilds the menu on every opening from what was right-clicked. A data cell gets field
		/// actions and returns early; otherwise a header cell gets sizing and column show/hide
		/// items.
		/// </summary>
		private void AdvancedDetailsTreeGridContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			RadContextMenu menu = (RadContextMenu)sender;
			// NaN height lets the menu size to its content.
			menu.Height = double.NaN;
			menu.MinWidth = 200;
			menu.Items.Clear();

			// Check the type of cell that has been right-clicked
			var headerCell = menu.GetClickedElement<GridViewHeaderCell>();
			var cell = menu.GetClickedElement<GridViewCell>();

			if (cell != null)
			{
				InfoElementField field = cell.DataContext as InfoElementField;
				if (field != null)
				{
					// Search for the underlying item
					string identifier = field.Identifier;
					if (identifier != null)
					{
						// Display identifier
						RadMenuItem item1 = new RadMenuItem();
						// Underscores are doubled so they show as text instead of being taken as
						// access-key markers; this header is a disabled label.
						item1.Header = identifier.Replace("_", "__");
						item1.IsEnabled = false;
						menu.Items.Add(item1);
						menu.Items.Add(new RadMenuSeparatorItem());

						// Set this field as new column
						RadMenuItem item2 = new RadMenuItem();
						item2.Header = "Apply as Column";
						item2.Name = "ApplyAsColumn";
						item2.Tag = field;
						menu.Items.Add(item2);
						menu.Items.Add(new RadMenuSeparatorItem());

						// Apply this field as filter
						RadMenuItem item3 = new RadMenuItem();
						item3.Header = "Apply as Filter";
						item3.Name = "ApplyFilter";
						item3.Tag = field;
						menu.Items.Add(item3);

						RadMenuItem item3Not = new RadMenuItem();
						item3Not.Header = "Apply as Filter and Negate";
						item3Not.Name = "ApplyAsFilterAndNegate";
						item3Not.Tag = field;
						menu.Items.Add(item3Not);

						menu.Items.Add(new RadMenuSeparatorItem());
					}

					// Copy an element to the clipboard
					RadMenuItem item4 = new RadMenuItem();
					item4.Header = "Copy Element";
					item4.Name = "CopyElement";
					item4.Tag = field;
					// Copying a single element is only offered on root fields.
					item4.IsEnabled = field.IsRoot;
					menu.Items.Add(item4);

					// Copy all elements at this level to clipboard
					RadMenuItem item5 = new RadMenuItem();
					item5.Header = "Copy All Elements";
					item5.Name = "CopyAllElements";
					item5.Tag = field;
					menu.Items.Add(item5);

					menu.Items.Add(new RadMenuSeparatorItem());

					// Expand item
					RadMenuItem item6 = new RadMenuItem();
					item6.Header = "Expand Item";
					item6.Name = "ExpandItem";
					item6.Tag = field;
					// Expand is offered only for a collapsed expandable field, and Collapse only
					// for an expanded one, based on field.IsExpanded.
					item6.IsEnabled = field.IsExpandable && !field.IsExpanded;
					menu.Items.Add(item6);

					// Expand all items
					RadMenuItem item7 = new RadMenuItem();
					item7.Header = "Expand All Items";
					item7.Name = "ExpandAllItems";
					item7.Tag = field;
					menu.Items.Add(item7);

					// Collapse item
					RadMenuItem item8 = new RadMenuItem();
					item8.Header = "Collapse Item";
					item8.Name = "CollapseItem";
					item8.Tag = field;
					item8.IsEnabled = field.IsExpandable && field.IsExpanded;
					menu.Items.Add(item8);

					// Collapse all items
					RadMenuItem item9 = new RadMenuItem();
					item9.Header = "Collapse All Items";
					item9.Name = "CollapseAllItems";
					item9.Tag = field;
					menu.Items.Add(item9);

					// Select row
					GridViewRow row = this.AdvancedDetailsTreeGrid.GetRowForItem(field);
					// Right-clicking also selects the row and makes it current, so the menu
					// visibly applies to that row.
					row.IsSelected = row.IsCurrent = true;
					return;
				}
			}

			if (headerCell != null)
			{
				// Resize, hide/show column, etc.
				List<RadMenuItem> items = new List<RadMenuItem>();
				ClickedColumnIndex = headerCell.Column.DisplayIndex;

				// The sizing items are only added when the header has a non-negative DisplayIndex.
				if (ClickedColumnIndex >= 0)
				{
					// Size column
					RadMenuItem itemFit = new RadMenuItem();
					itemFit.Header = "Size Column to Fit";
					itemFit.Tag = headerCell.Column;
					itemFit.Name = "AutoSizeColumn";
					menu.Items.Add(itemFit);

					// Size all columns
					RadMenuItem itemAutomatic = new RadMenuItem();
					itemAutomatic.Header = "Size All Columns to Fit";
					itemAutomatic.Name = "AutoSizeAllColumns";
					menu.Items.Add(itemAutomatic);

					menu.Items.Add(new RadMenuSeparatorItem());
				}

				// Get all columns from the DataGrid
				foreach (GridViewColumn column in this.AdvancedDetailsTreeGrid.Columns)
				{
					if (column.Header != null)
					{
						RadMenuItem item = new RadMenuItem();
						item.Header = column.Header;
						// Each column item toggles its column's visibility in ItemClick through
						// the "Column" case.
						item.Name = "Column";
						item.IsCheckable = true;
						item.IsChecked = column.IsVisible;
						item.Tag = column;

						// An exception to the rule
						if (column.UniqueName.Equals("InformationElement") || column.UniqueName.Equals("Details"))
						{
							item.IsEnabled = false;
						}

						items.Add(item);
					}
				}

				// Add all columns
				items.ForEach(i => menu.Items.Add(i));
			}
		}

		/// <summary>
		/// Handles clicks by the Name set in the Opened handler; Tag carries the field or column
		/// the item acts on.
		/// </summary>
		private void AdvancedDetailsTreeGridContextMenu_ItemClick(object sender, RadRoutedEventArgs e)
		{
			RadMenuItem menuItem = e.OriginalSource as RadMenuItem;
			if (menuItem != null)
			{
				switch (menuItem.Name)
				{
					// Select a type of command
					case "AutoSizeColumn":
						GridViewColumn column = (GridViewColumn)menuItem.Tag;
						// Auto width plus UpdateLayout makes ActualWidth reflect the content;
						// setting that as a fixed width keeps it after the content changes.
						column.Width = GridViewLength.Auto;
						this.AdvancedDetailsTreeGrid.UpdateLayout();
						column.Width = column.ActualWidth;
						break;
					case "AutoSizeAllColumns":
						foreach (GridViewColumn c in this.AdvancedDetailsTreeGrid.Columns)
						{
							// Only visible columns with a header are resized.
							if (c.Header != null && c.IsVisible)
							{
								c.Width = GridViewLength.Auto;
								this.AdvancedDetailsTreeGrid.UpdateLayout();
								c.Width = c.ActualWidth;
							}
						}
						break;
					case "Column":
						GridViewColumn gridColumn = (GridViewColumn)menuItem.Tag;
						gridColumn.IsVisible = !gridColumn.IsVisible;
						// Showing or hiding a column shifts visible positions, so the hierarchy
						// column index is recomputed.
						this.SetHierarchyColumn();
						break;
					case "ApplyAsColumn":
						InfoElementField ieField = (InfoElementField)menuItem.Tag;
						string identifier = ieField.Identifier;
						string title = ieField.Title;
						// Needs both identifier and title; they are posted under the keys
						// "identifier" and "title" for listeners that add a column.
						if (identifier != null && title != null)
						{
							var msg = new Dictionary<string, object>
							{
								["identifier"] = identifier,
								["title"] = title
							};
							Syrivo.NotificationCenter.NotificationCenter.DefaultCenter.PostNotification(Constants.CreateColumnNotificationName, this, msg);
						}
						break;
					case "ApplyFilter":
						InfoElementField quickFilterField = (InfoElementField)menuItem.Tag;
						string filter;
						// Posts the composed filter under the key "filter"; the negated case below
						// differs only in the negate flag.
						if (this.TryComposeFilterForField(quickFilterField, false, out filter))
						{
							Syrivo.NotificationCenter.NotificationCenter.DefaultCenter.PostNotification(Constants.ApplyFilterNotificationName, this, new Dictionary<string, object> { { "filter", filter } });
						}
						break;
					case "ApplyAsFilterAndNegate":
						InfoElementField quickFilterNotField = (InfoElementField)menuItem.Tag;
						string notFilter;
						if (this.TryComposeFilterForField(quickFilterNotField, true, out notFilter))
						{
							Syrivo.NotificationCenter.NotificationCenter.DefaultCenter.PostNotification(Constants.ApplyFilterNotificationName, this, new Dictionary<string, object> { { "filter", notFilter } });
						}
						break;
					case "CopyElement":
						InfoElementField copyElement = (InfoElementField)menuItem.Tag;
						Clipboard.SetText(copyElement.AsText());
						break;
					case "CopyAllElements":
						List<string> allElements = new List<string>();
						foreach (var item in this.Items)
						{
							allElements.Add(item.AsText());
						}
						// Joins every root element's text with a blank line between elements.
						Clipboard.SetText(string.Join(Environment.NewLine + Environment.NewLine, allElements));
						break;
					case "ExpandItem":
						InfoElementField expandElement = (InfoElementField)menuItem.Tag;
						// Expands the whole subtree under the field, not just one level; Collapse
						// Item below likewise collapses the whole subtree.
						this.ExpandAllHierarchyItems(expandElement);
						break;
					case "ExpandAllItems":
						this.ExpandAllHierarchyItems();
						break;
					case "CollapseItem":
						InfoElementField collapseElement = (InfoElementField)menuItem.Tag;
						this.CollapseAllHierarchyItems(collapseElement);
						break;
					case "CollapseAllItems":
						this.CollapseAllHierarchyItems();
						break;
				}
			}
		}

		/// <summary>
		/// Builds a filter expression from a field. When Network.Fields has a value for the
		/// identifier that is not the check mark, the result is "identifier == value" or "!=" when
		/// negated, e.g. ssid with "My Net" gives ssid == "My Net". Otherwise it is the bare
		/// identifier or "NOT identifier". Returns false with an empty filter only when the
		/// identifier or Network is null.
		/// </summary>
		private bool TryComposeFilterForField(InfoElementField field, bool negate, out string filter)
		{
			string identifier = field.Identifier;
			if (identifier != null && this.Network != null)
			{
				if (this.Network.Fields.HasField(identifier))
				{
					string value = this.Network.Fields[identifier].ToString();

					if (value != "✓")
					{
						// Add double quotes to the string if it has whitespaces
						if (value.Contains(' '))
						{
							// Values are quoted only when they contain a space.
							value = '"' + value + '"';
						}
						filter = $"{identifier} {(negate ? "!=" : "==")} {value}";
						return true;
					}
				}
				filter = negate ? "NOT " + identifier : identifier;
				return true;
			}

			filter = string.Empty;
			return false;
		}

		/// <summary>
		/// HierarchyColumnIndex counts only visible columns. Example: a hidden column A, then
		/// visible B, then InformationElement gives index 1. If InformationElement is hidden or
		/// absent, the index is left unchanged.
		/// </summary>
		private void SetHierarchyColumn()
		{
			// Split the tree with the first column of the grid: the Information Element
			int count = 0;
			foreach (var column in this.AdvancedDetailsTreeGrid.Columns)
			{
				if (column.IsVisible)
				{
					if (column.UniqueName == "InformationElement")
					{
						this.AdvancedDetailsTreeGrid.HierarchyColumnIndex = count;
						break;
					}

					count++;
				}
			}
		}

		private void ExpandAllHierarchyItems()
		{
			foreach (var element in this.Items)
			{
				this.ExpandAllHierarchyItems(element);
			}
		}

		/// <summary>
		/// Post-order walk: children are expanded before their parent, and every visited field's
		/// path is added to ExpandedItems, including fields without subfields.
		/// </summary>
		private void ExpandAllHierarchyItems(InfoElementField field)
		{
			foreach (var subField in field.Subfields)
			{
				this.ExpandAllHierarchyItems(subField);
			}

			this.AdvancedDetailsTreeGrid.ExpandHierarchyItem(field);
			this.ExpandedItems.Add(this.PathForItem(field));
		}

		private void CollapseAllHierarchyItems()
		{
			foreach (var element in this.Items)
			{
				this.CollapseAllHierarchyItems(element);
			}
			// Emptying ExpandedItems means the next Reload restores nothing as expanded.
			this.ExpandedItems.Clear();
		}

		/// <summary>
		/// Collapses children before the parent. Unlike the all-items overload, it does not edit
		/// ExpandedItems itself and leaves that to RowIsExpandedChanged.
		/// </summary>
		private void CollapseAllHierarchyItems(InfoElementField field)
		{
			foreach (var subField in field.Subfields)
			{
				this.CollapseAllHierarchyItems(subField);
			}

			this.AdvancedDetailsTreeGrid.CollapseHierarchyItem(field);
		}

		#endregion

		#region Drag&Drop support

		/// <summary>
		/// Space toggles the selected expandable field by checking its path in ExpandedItems. Up
		/// and Down move one row in the grid's displayed Items, clamped at the ends. With no
		/// selection, Down picks the first row and Up the last. Escape clears the selection. Every
		/// key is marked handled at the end, so the grid's own key handling never runs here.
		/// </summary>
		private void AdvancedDetailsTreeGrid_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Space)
			{
				// Expand or collapse element
				var field = this.AdvancedDetailsTreeGrid.SelectedItem as InfoElementField;
				if (field != null)
				{
					if (field.IsExpandable)
					{
						string path = this.PathForItem(field);
						if (this.ExpandedItems.Contains(path))
						{
							this.AdvancedDetailsTreeGrid.CollapseHierarchyItem(field);
						}
						else
						{
							this.AdvancedDetailsTreeGrid.ExpandHierarchyItem(field);
						}
					}
				}
			}
			else if (e.Key == Key.Down)
			{
				// Select last accessed item
				var field = this.AdvancedDetailsTreeGrid.SelectedItem as InfoElementField;
				if (field != null)
				{
					int index = this.AdvancedDetailsTreeGrid.Items.IndexOf(field);
					// Clamped to the last row: with 10 rows and index 9, Min(10, 9) keeps 9.
					index = Math.Min(index + 1, this.AdvancedDetailsTreeGrid.Items.Count - 1);
					this.AdvancedDetailsTreeGrid.SelectedItem = this.AdvancedDetailsTreeGrid.Items[index];
					this.AdvancedDetailsTreeGrid.ScrollIndexIntoViewAsync(index, null);
				}
				else if (this.AdvancedDetailsTreeGrid.Items.Count > 0)
				{
					// Select first element always
					this.AdvancedDetailsTreeGrid.SelectedItem = this.AdvancedDetailsTreeGrid.Items[0];
					this.AdvancedDetailsTreeGrid.ScrollIndexIntoViewAsync(0, null);
				}
			}
			else if (e.Key == Key.Up)
			{
				// Select last accessed item
				var field = this.AdvancedDetailsTreeGrid.SelectedItem as InfoElementField;
				if (field != null)
				{
					int index = this.AdvancedDetailsTreeGrid.Items.IndexOf(field);
					index = Math.Max(index - 1, 0);
					this.AdvancedDetailsTreeGrid.SelectedItem = this.AdvancedDetailsTreeGrid.Items[index];
					if (index != 0)
					{
						this.AdvancedDetailsTreeGrid.ScrollIndexIntoViewAsync(index, null);
					}
					else
					{
						// Special case: if element is first element then make sure is scrolled all the way up to avoid
						// being hidden partially behind the header.
						this.AdvancedDetailsTreeGrid.ChildrenOfType<GridViewScrollViewer>().Where(x => x.CanVerticallyScroll).First().ScrollToHome();
					}
				}
				else if (this.AdvancedDetailsTreeGrid.Items.Count > 0)
				{
					// Select last element always
					this.AdvancedDetailsTreeGrid.SelectedItem = this.AdvancedDetailsTreeGrid.Items[this.AdvancedDetailsTreeGrid.Items.Count - 1];
					this.AdvancedDetailsTreeGrid.ScrollIndexIntoViewAsync(this.AdvancedDetailsTreeGrid.Items.Count - 1, null);
				}
			}
			else if (e.Key == Key.Escape)
			{
				// Unselect current item
				this.AdvancedDetailsTreeGrid.SelectedItem = null;
			}

			e.Handled = true;
		}

		/// <summary>
		/// Drag is refused by default and only allowed when the source's DataContext is a field
		/// with both Identifier and Title. The field goes into the payload under "DraggedData", and
		/// a TextBlock with the title is the drag visual.
		/// </summary>
		private static void OnTreeListViewRowDragInitialize(object sender, DragInitializeEventArgs args)
		{
			args.AllowedEffects = DragDropEffects.None;

			FrameworkElement fe = args.OriginalSource as FrameworkElement;

			if (fe == null)
			{
				return;
			}

			InfoElementField field = fe.DataContext as InfoElementField;

			if (field == null)
			{
				return;
			}

			if (field.Identifier != null && field.Title != null)
			{
				IDragPayload payload = DragDropPayloadManager.GeneratePayload(null);
				payload.SetData("DraggedData", field);
				args.Data = payload;
				args.AllowedEffects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Scroll;
				args.DragVisual = new TextBlock { Margin = new Thickness(5), Text = field.Title };
				// Offsets the visual left by a quarter of MeasureString's value for the title and
				// up by 20 from the start point, placing it near the pointer.
				args.DragVisualOffset = new Point(args.RelativeStartPoint.X - field.Title.MeasureString() / 4, args.RelativeStartPoint.Y - 20);
			}
		}

		#endregion
	}
}
