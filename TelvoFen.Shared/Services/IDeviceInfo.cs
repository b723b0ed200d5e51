using static TelvoFen.Shared.Enums.DisplaySizesEnum;

namespace TelvoFen.Shared.Services;

public interface IDeviceInfo
{
    /// <summary>
    /// Gets the browser data as string.
    /// </summary>
    /// <value>
    /// The browser.
    /// </value>
    public string Browser { get; set; }

    /// <summary>
    /// Gets and sets the device's id.
    /// </summary>
    /// <value>
    /// The device identifier.
    /// </value>
    public string DeviceId { get; set; }

    /// <summary>
    /// Gets or sets the display mode.
    /// </summary>
    /// <value>
    /// The display mode.
    /// </value>
    public string DisplayMode { get; set; }

    /// <summary>
    /// Gets and sets the current user's IP Address.
    /// </summary>
    /// <value>
    /// The ip.
    /// </value>
    public string Ip { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance is browser.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is browser; otherwise, <c>false</c>.
    /// </value>
    public bool IsBrowser { get; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is dark mode.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is dark mode; otherwise, <c>false</c>.
    /// </value>
    public bool IsDarkMode { get; set; }

    /// <summary>
    /// Gets and sets a value indicating whether this instance is initialized.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is initialized; otherwise, <c>false</c>.
    /// </value>
    public bool IsInitialized { get; set; }

    /// <summary>
    /// Gets and sets a value indicating whether this instance is mobile.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is mobile; otherwise, <c>false</c>.
    /// </value>
    public bool IsMobile { get; set; }

    /// <summary>
    /// Gets and sets the user's OS.
    /// </summary>
    /// <value>
    /// The os.
    /// </value>
    public string OS { get; set; }

    /// <summary>
    /// Gets and sets the platform name.
    /// </summary>
    /// <value>
    /// The platform.
    /// </value>
    public string Platform { get; set; }

    /// <summary>
    /// Gets or sets the height of the screen.
    /// </summary>
    /// <value>
    /// The height of the screen.
    /// </value>
    public float ScreenHeight { get; set; }

    /// <summary>
    /// Gets and sets the screen width.
    /// </summary>
    /// <value>
    /// The width of the screen.
    /// </value>
    public float ScreenWidth { get; set; }

    /// <summary>
    /// Gets or sets the user agent.
    /// </summary>
    /// <value>
    /// The user agent.
    /// </value>
    public string UserAgent { get; set; }

    /// <summary>
    /// Gets or sets the display size as DisplaySize
    /// </summary>
    /// <value>
    /// The display.
    /// </value>
    DisplaySizes DisplaySize { get; set; }

    /// <summary>
    /// Gets the HTTP client.
    /// </summary>
    /// <returns></returns>
    public HttpClient _client { get; }

    /// <summary>
    /// Gets the java script runtime.
    /// </summary>
    public Microsoft.JSInterop.IJSRuntime _jSRuntime { get; }

    /// <summary>
    /// Event when the device is initialized correctly
    /// </summary>
    event EventHandler<IDeviceInfo> OnInitialized;

    /// <summary>
    ///   Window resize event
    /// </summary>
    event EventHandler<IDeviceInfo> OnScreenResize;

    /// <summary>
    ///   Event when there is a click in the DOM
    /// </summary>
    event EventHandler<IDeviceInfo> OnClick;

    /// <summary>
    ///   Event when the user is on a page and will leave it
    /// </summary>
    event EventHandler<IDeviceInfo> OnBeforeUnload;

    /// <summary>
    /// Gets the device information.
    /// </summary>
    /// <returns></returns>
    void GetDeviceInfo();

    /// <summary>
    ///   Updates all properties to calculate the display size
    /// </summary>
    /// <returns></returns>
    Task WindowResize(float width, float height);

    /// <summary>
    /// Gets the device.
    /// </summary>
    void GetDeviceInfoAsync();

    /// <summary>
    ///   Get all data that have the className on target
    /// </summary>
    /// <param name="className">cass name</param>
    /// <returns>List with class name and element</returns>
    List<string> GetClosestClassNameAndElement(string className);

    /// <summary>
    ///   Get all data that have the id on target
    /// </summary>
    /// <param name="id">element</param>
    /// <returns>List with class name and element</returns>
    List<string> GetClosestIdAndElement(string id);

    /// <summary>
    /// Initializes the device.
    /// </summary>
    /// <returns></returns>
    Task InitDeviceInfoSync();
}
