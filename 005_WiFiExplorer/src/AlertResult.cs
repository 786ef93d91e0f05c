namespace WiFiExplorer
{
    /// <summary>
    /// The AlertDialog button that closed the dialog.
    /// </summary>
    public enum AlertResult
    {
        FirstButton,
        SecondButton,
        ThirdButton
    }
}
