namespace WiFiExplorer
{
    /// <summary>
    /// Element ID extensions, as the scan parser reads the elements that carry them.
    /// </summary>
    public enum IeeeElementId
    {
        /// <summary>
        /// HE Operation: its parameters tell where the 6 GHz operation information and its
        /// primary channel are.
        /// </summary>
        HeOperation = 36,

        /// <summary>
        /// Non-Inheritance: the element IDs and extension IDs a nontransmitted profile does not
        /// inherit.
        /// </summary>
        NonInheritance = 56
    }
}
