namespace WiFiExplorer
{
    /// <summary>
    /// Which badge an AlertDialog shows over its icon; None shows none.
    /// </summary>
    public enum AlertStyle
    {
        None,
        Warning,
        Information,
        Error
    }
}
