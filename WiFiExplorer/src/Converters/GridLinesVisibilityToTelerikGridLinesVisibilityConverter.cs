using Telerik.Windows.Controls.GridView;

namespace WiFiExplorer.Converters
{
    public static class GridLinesVisibilityToTelerikGridLinesVisibilityConverter
    {
        /// <summary>
        /// The GridLinesVisibility setting keeps the DataGrid numbering: 0 All, 1 Horizontal,
        /// 2 None, 3 Vertical. Any other value shows all lines, as 0 does.
        /// </summary>
        public static GridLinesVisibility Convert(int gridLinesVisibility)
        {
            switch (gridLinesVisibility)
            {
                case 1:
                    return GridLinesVisibility.Horizontal;
                case 2:
                    return GridLinesVisibility.None;
                case 3:
                    return GridLinesVisibility.Vertical;
                default:
                    return GridLinesVisibility.Both;
            }
        }
    }
}
