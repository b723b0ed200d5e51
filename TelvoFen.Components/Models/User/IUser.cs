namespace TelvoFen.Components.Models.User;  

/// <summary>  
/// Interface that defines the user behavior.  
/// </summary>  
public interface IUser
{  
    /// <summary>  
    /// Event that is triggered when the user is refreshed.  
    /// </summary>  
    event EventHandler? OnRefreshed;

    /// <summary>  
    /// Gets or sets the username.  
    /// </summary>  
    /// <value> The username.</value>  
    public string Name { get; set; }


    /// <summary>
    /// Gets or sets the user full name.
    /// </summary>
    /// <value>The user full name.</value>
    public string FullName { get; set; }

    /// <summary>  
    /// Gets or sets the browser where the user is using the app.  
    /// </summary>  
    /// <value>The browser name.</value>  
    public string Browser { get; set; }

    /// <summary>  
    /// Gets or sets the operating system.  
    /// </summary>  
    /// <value>The operating system.</value>  
    public string OS { get; set; }

    /// <summary> 
    /// Gets or sets the roles for the current user. 
    /// </summary> 
    /// <value>A list of role names for the user.</value> 
    public List<string> Roles { get; set; }

    /// <summary>
    /// Gets or sets whether the user is authenticated.
    /// </summary>
    /// <value>Indicates if the user is authenticated.</value>
    public bool IsAuthenticated { get; set; }


    /// <summary>
    /// Gets or sets whether the device is a mobile device.
    /// </summary>
    /// <value>Indicates if the device is a mobile device.</value>
    public bool IsMobile { get; set; }

    /// <summary> 
    /// Gets or sets whether the user is in browser mode instead of client mode. 
    /// </summary> 
    /// <value>Indicates if the user is navigating the app in browser mode.</value> 
    public bool IsBrowserMode { get; set; }

    /// <summary>
    /// Gets or sets the screen width.
    /// </summary>
    /// <value>The screen width.</value>
    public int ScreenWidth { get; set; }

    /// <summary>  
    /// Singleton instance for reference configurations.  
    /// </summary>  
    public static IUser Instance { get; set; }
}  
