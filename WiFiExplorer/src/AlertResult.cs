namespace WiFiExplorer
{
    /// <summary>
    /// The AlertDialog button that closed the dialog.
    /// </summary>
    public enum AlertResult
    {
        FirstButton,
        SecondButton,
        ThirdButton,
        /// <summary>
        /// The dialog was closed without a button, e.g. with Alt+F4.
        /// </summary>
        None
    }
}
