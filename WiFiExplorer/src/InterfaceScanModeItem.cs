/*
 * A scan-mode entry for one Wi-Fi interface, labelled by its description and keeping its Id and
 * full info.
 */
namespace WiFiExplorer
{
    class InterfaceScanModeItem : ScanModeItem
    {
        public ManagedNativeWifi.InterfaceInfo InterfaceInfo { get; }

        public InterfaceScanModeItem(ManagedNativeWifi.InterfaceInfo interfaceInfo)
            : base(interfaceInfo.Description)
        {
            this.Id = interfaceInfo.Id;
            this.InterfaceInfo = interfaceInfo;
        }
    }
}
