namespace WiFiExplorer.Themes;

/// <summary>
/// An application UI theme
/// </summary>
public enum AppTheme
{
    /// <summary>
    /// Follows the system theme
    /// </summary>
    System,
    
    /// <summary>
    /// Light theme
    /// </summary>
    Light,
    
    /// <summary>
    /// Dark theme
    /// </summary>
    Dark
}
