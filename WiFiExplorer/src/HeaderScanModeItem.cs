/*
 * Defines a non-selectable scan mode entry used as a header.
 */
namespace WiFiExplorer {

    internal class HeaderScanModeItem : ScanModeItem {

        public HeaderScanModeItem(string header) : base(header) {
            this.IsSelectable = false;
        }
    }
}
