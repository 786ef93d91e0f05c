/*
 * Saves and restores a RadTreeListView's column layout and sorting for Telerik persistence.
 * GetCustomProperties declares two property names; when saving, ProvideValue copies the control's
 * columns and sort descriptors into lists of small proxy objects, and when loading, RestoreValue
 * applies those lists back to columns looked up by unique name. The names "Columns" and
 * "SortDescriptors" must match in all three methods, since both switches branch on them. The
 * proxies hold copied settings rather than references to the live columns or descriptors.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Persistence.Services;

namespace WiFiExplorer
{
    /// <summary>
    /// Lets Telerik persistence save and restore a RadTreeListView's column layout and sort order
    /// through plain proxy objects.
    /// </summary>
    public class TreeListViewCustomPropertyProvider : ICustomPropertyProvider
    {
        #region ICustomPropertyProvider Members

        /// <summary>
        /// The declared types must match what ProvideValue returns and what RestoreValue casts to,
        /// because a mismatch makes the as casts yield null and nothing is restored.
        /// </summary>
        public CustomPropertyInfo[] GetCustomProperties()
        {
            return new CustomPropertyInfo[] {
                new CustomPropertyInfo("Columns", typeof(List<ColumnProxy>)),
                new CustomPropertyInfo("SortDescriptors", typeof(List<SortDescriptorProxy>))
            };
        }

        public void InitializeObject(object context)
        {
        }

        public object InitializeValue(CustomPropertyInfo customPropertyInfo, object context)
        {
            return null;
        }

        /// <summary>
        /// Returns null for any context other than a RadTreeListView, or any property name besides
        /// the two declared ones.
        /// </summary>
        public object ProvideValue(CustomPropertyInfo customPropertyInfo, object context)
        {
            Telerik.Windows.Controls.RadTreeListView provideTreeList = context as RadTreeListView;
            if (provideTreeList != null)
            {
                switch (customPropertyInfo.Name)
                {
                    case "Columns":
                        List<ColumnProxy> proxies = new List<ColumnProxy>();

                        // Proxies are built in the order of the Columns collection; the visual
                        // position is kept separately in DisplayOrder, so reordering by the user
                        // survives the round trip.
                        foreach (GridViewColumn column in provideTreeList.Columns)
                        {
                            // The header is saved as its string form, so restoring always sets a
                            // string header even if the column had a richer header object.
                            proxies.Add(new ColumnProxy()
                            {
                                UniqueName = column.UniqueName,
                                Header = column.Header.ToString(),
                                DisplayOrder = column.DisplayIndex,
                                Width = column.Width,
                                IsVisible = column.IsVisible
                            });
                        }

                        return proxies;
                    case "SortDescriptors":
                        List<SortDescriptorProxy> sortProxies = new List<SortDescriptorProxy>();

                        // Each descriptor is cast to ColumnSortDescriptor, and the list keeps the
                        // grid's descriptor order, which RestoreValue replays unchanged.
                        foreach (ColumnSortDescriptor sortDescriptor in provideTreeList.SortDescriptors)
                        {
                            sortProxies.Add(new SortDescriptorProxy()
                            {
                                ColumnUniqueName = sortDescriptor.Column.UniqueName,
                                SortDirection = sortDescriptor.SortDirection
                            });
                        }
                        return sortProxies;
                }
            }

            return null;
        }

        public void RestoreValue(CustomPropertyInfo customPropertyInfo, object context, object value)
        {
            Telerik.Windows.Controls.RadTreeListView restoredTreeList = context as RadTreeListView;
            if (restoredTreeList != null)
            {
                switch (customPropertyInfo.Name)
                {
                    case "Columns":
                        // A value of any other type is ignored, leaving the current columns
                        // untouched.
                        List<ColumnProxy> proxies = value as List<ColumnProxy>;
                        if (proxies != null)
                        {
                            // Applying display indexes in ascending order keeps earlier
                            // assignments from being shifted by later ones.
                            foreach (var proxy in proxies.OrderBy(x => x.DisplayOrder))
                            {
                                // Columns are looked up by unique name; a saved name with no
                                // matching column is skipped.
                                var column = restoredTreeList.Columns[proxy.UniqueName];
                                if (column == null)
                                {
                                    continue;
                                }
                                // Display index, header, width and visibility all overwrite the
                                // column's current settings, so a restored layout fully replaces
                                // the one set up by default.
                                column.DisplayIndex = proxy.DisplayOrder;
                                column.Header = proxy.Header;
                                column.Width = proxy.Width;
                                column.IsVisible = proxy.IsVisible;
                            }
                        }
                        break;
                    case "SortDescriptors":
                        // Suspending notifications lets the grid re-sort once after all
                        // descriptors are added rather than per change.
                        restoredTreeList.SortDescriptors.SuspendNotifications();
                        // Existing sorting is cleared even when the stored value is not a sort
                        // list, leaving the grid unsorted.
                        restoredTreeList.SortDescriptors.Clear();

                        List<SortDescriptorProxy> sortProxies = value as List<SortDescriptorProxy>;
                        if (sortProxies != null)
                        {
                            // Descriptors are added back in saved order, so the sequence of sort
                            // keys matches the one captured by ProvideValue.
                            foreach (var sortProxy in sortProxies)
                            {
                                var column = restoredTreeList.Columns[sortProxy.ColumnUniqueName];
                                // A descriptor whose column no longer exists is dropped, and the
                                // remaining ones still apply.
                                if (column == null)
                                {
                                    continue;
                                }
                                restoredTreeList.SortDescriptors.Add(new ColumnSortDescriptor()
                                {
                                    Column = column,
                                    SortDirection = sortProxy.SortDirection
                                });
                            }
                        }
                        // This pairs with the suspension above and runs whether or not a sort list
                        // was supplied, so the grid applies the cleared or rebuilt sorting in one
                        // update.
                        restoredTreeList.SortDescriptors.ResumeNotifications();
                        break;
                }
            }
        }

        #endregion

        #region Classes
        /// <summary>
        /// Snapshot of one column's layout; UniqueName is the key used to find the column again on
        /// restore.
        /// </summary>
        internal class ColumnProxy
        {
            public string UniqueName { get; set; }

            public int DisplayOrder { get; set; }

            public string Header { get; set; }

            public GridViewLength Width { get; set; }

            public bool IsVisible { get; set; }
        }


        /// <summary>
        /// Snapshot of one sort step, referring to its column by unique name instead of holding the
        /// column itself.
        /// </summary>
        internal class SortDescriptorProxy
        {
            public string ColumnUniqueName { get; set; }

            public System.ComponentModel.ListSortDirection SortDirection { get; set; }
        }
        #endregion
    }
}
