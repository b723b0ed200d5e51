// Ignore Spelling: App Mobile

namespace TelvoFen.Components.Models.Header;

/// <summary>
/// Configuration settings for the app header in mobile version.
/// </summary>
public class AppHeaderConfig
{
    public AppHeaderConfig()
    {
        VisibleSearchBar = true;
        VisibleTitle = true;
        VisibleShare = true;
        VisibleBarLogo = true;
    }
    
    /// <summary>
    /// Gets or sets a value indicating whether the search bar is visible in the app header.
    /// </summary>
    /// <value>
    /// <c>true</c> if the search bar is visible; otherwise, <c>false</c>.
    /// </value>
    public bool VisibleSearchBar { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the title should be visible.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the title is visible; otherwise, <c>false</c>.
    /// </value>
    public bool VisibleTitle { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether the share option is visible in the app header.
    /// </summary>
    /// <value>
    /// <c>true</c> if the share option is visible; otherwise, <c>false</c>.
    /// </value>
    public bool VisibleShare { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether the bar logo is visible in the app header.
    /// </summary>
    /// <value>
    /// <c>true</c> if the bar logo is visible; otherwise, <c>false</c>.
    /// </value>
    public bool VisibleBarLogo { get; set; }
}
