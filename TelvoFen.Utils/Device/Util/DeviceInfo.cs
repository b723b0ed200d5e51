/*
 * Reads device and browser facts from a JavaScript helper into this object and raises C# events
 * when the page reports clicks, resizes or unload. Loading calls the JS function
 * "mcDeviceInfo.getInfo" with a reference to this object. It copies the returned fields into its
 * own properties, maps the width to a DisplaySizes bucket and raises OnScreenResize. Loading
 * happens in the constructor on non-server platforms, or through GetDeviceInfo or
 * InitDeviceInfoSync. GetIp then fetches the IP through IServiceRequest, using the Executing flag
 * that the loaders also reset. Once data has arrived, IsInitialized makes every later load return
 * early.
 */
using System.Text.Json.Serialization;
using Microsoft.JSInterop;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Services;
using static TelvoFen.Shared.Enums.DisplaySizesEnum;
using Microsoft.Extensions.DependencyInjection;
using TelvoFen.Components.Enum;

namespace TelvoFen.Utils.Device.Util;

public class DeviceInfo : IDeviceInfo
{
    /// <summary>
    /// JsonIgnore keeps the injected services out of the JSON that the JS interop call serializes
    /// or deserializes.
    /// </summary>
    [JsonIgnore] private readonly IServiceProvider _serviceProvider;
    [JsonIgnore] private IServiceRequest _serviceRequest;

    public DeviceInfo(IJSRuntime jSRuntime, IServiceProvider serviceProvider, IRuntimeApp runtimeApp)
    {
        _serviceProvider = serviceProvider;
        _jSRuntime = jSRuntime;
        // Starts at the largest bucket so layout has a value before any width is known; on the
        // server platform nothing changes it until a load or a resize.
        DisplaySize = DisplaySizes.ExtraExtraLarge;
        if (runtimeApp.Platform != Platforms.Server)
        {
            // Loads synchronously during construction, which is possible only outside the server
            // platform.
            GetDeviceInfoAsync();
        }
    }
    /// <summary>
    /// Parameterless constructor lets the JSON deserializer build the DeviceInfo instance returned
    /// by the interop call.
    /// </summary>
    public DeviceInfo() {}


    [JsonIgnore] public IJSRuntime _jSRuntime { get; set; }
    /// <summary>
    /// Compares case-insensitively, so "Browser" also counts; a null DisplayMode gives false.
    /// </summary>
    [JsonIgnore] public bool IsBrowser => DisplayMode?.Equals("browser", StringComparison.InvariantCultureIgnoreCase) ?? false;
    public bool IsInitialized { get; set; }
    public string DeviceId { get; set; }
    public string DisplayMode { get; set; }
    public string Platform { get; set; }
    public string Ip { get; set; }
    public string UserAgent { get; set; }
    public string Browser { get; set; }
    public float ScreenWidth { get ;set ; }
    public float ScreenHeight { get; set; }
    public bool IsDarkMode { get; set; }
    public bool IsMobile { get; set; }
    /// <summary>
    /// Guards GetIp so that only one IP request is outstanding at a time.
    /// </summary>
    private bool Executing { get; set; }

    public string OS { get; set; }
    public DisplaySizes DisplaySize { get ; set; }

    public event EventHandler<IDeviceInfo> OnClick;
    public event EventHandler<IDeviceInfo> OnScreenResize;
    public event EventHandler<IDeviceInfo> OnInitialized;
    public event EventHandler<IDeviceInfo> OnBeforeUnload;

    [JsonIgnore] public HttpClient _client { get; }

    /// <summary>
    /// OnInitialized is raised even if loading failed, so handlers must check IsInitialized.
    /// </summary>
    public void GetDeviceInfo()
    {
        if (!IsInitialized)
        {
            GetDeviceInfoAsync();
        }

        GetIp();
        OnInitialized?.Invoke(this, this);
        return;
    }

    public void GetDeviceInfoAsync()
    {
        try
        {
            if (IsInitialized)
            {
                return;
            }
            var data = GetDeviceInfoSync();
            // A null result leaves IsInitialized false, so the next call tries again.
            IsInitialized = data != null;
            UserAgent = data?.UserAgent;
            DeviceId = data?.DeviceId;
            Browser = data?.Browser;
            ScreenWidth = data?.ScreenWidth ?? 0;
            ScreenHeight = data?.ScreenHeight ?? 0;
            IsDarkMode = data?.IsDarkMode ?? false;
            OS = data?.OS ?? string.Empty;
            DisplayMode = data?.DisplayMode ?? string.Empty;
            IsMobile = data?.IsMobile ?? false;
            // Width is truncated before bucketing, so 1199.9 becomes 1199 and maps to Large.
            DisplaySize = GetDisplaySize((int)ScreenWidth);
            OnScreenResize?.Invoke(this, this);
        }
        catch (Exception e)
        {
            Console.WriteLine("ERROR DEVICE INFO " + e.ToString());
        }

        Executing = false;
    }

    private void GetIp()
    {
        try
        {
            // Resolved on first use and cached, so later calls skip the service lookup.
            _serviceRequest ??= _serviceProvider.GetService<IServiceRequest>();
            // Skips the request once an IP is known or while one is running; an empty reply leaves
            // Ip empty, so a later call asks again.
            if (string.IsNullOrEmpty(Ip) && !Executing)
            {
                Executing = true;
                // The reply is cached in memory for five minutes, and the callback stores it and
                // releases the guard.
                _serviceRequest.GetStringAsync("api/UserInfo/Ip", default, false, Shared.Services.Sync.Model.CacheStrategy.Memory, TimeSpan.FromMinutes(5))
                    .RunAsync((ip) => 
                    {
                        Ip = ip;
                        Executing = false;
                    });
            }
        }
        catch (Exception e)
        {
            // Clears the guard on failure so a later call can retry.
            Executing = false;
        }
    }

    private DeviceInfo GetDeviceInfoSync()
    {
        // An in-process runtime (WebAssembly) can be called directly; otherwise the async call is
        // passed to TaskExecutor.RunTimeSync, whose result is returned as is.
        if (_jSRuntime is IJSInProcessRuntime runtime)
        {
            // Passing a DotNetObjectReference lets the JS side call back into the JSInvokable
            // methods below.
            return runtime.Invoke<DeviceInfo>("mcDeviceInfo.getInfo", DotNetObjectReference.Create(this));
        }
        else
        {
            return Shared.Utils.TaskExecutor.RunTimeSync(_jSRuntime.InvokeAsync<DeviceInfo>,"mcDeviceInfo.getInfo", DotNetObjectReference.Create(this));
        }

    }

    /// <summary>
    /// Awaiting variant of GetDeviceInfo; it requests the IP only when this call itself had to
    /// load.
    /// </summary>
    public async Task InitDeviceInfoSync()
    {
        if (!IsInitialized)
        {
            await GetDeviceInfoSynchronous();
            GetIp();
        }
        OnInitialized?.Invoke(this, this);
    }

    /// <summary>
    /// Same field copy as GetDeviceInfoAsync, but it awaits InvokeAsync instead of blocking.
    /// </summary>
    public async Task GetDeviceInfoSynchronous()
    {
        try
        {
            if (IsInitialized)
            {
                return;
            }
            var data = await GetInfoSync();
            IsInitialized = data != null;
            UserAgent = data?.UserAgent;
            DeviceId = data?.DeviceId;
            Browser = data?.Browser;
            ScreenWidth = data?.ScreenWidth ?? 0;
            ScreenHeight = data?.ScreenHeight ?? 0;
            IsDarkMode = data?.IsDarkMode ?? false;
            OS = data?.OS ?? string.Empty;
            DisplayMode = data?.DisplayMode ?? string.Empty;
            IsMobile = data?.IsMobile ?? false;
            DisplaySize = GetDisplaySize((int)ScreenWidth);
            OnScreenResize?.Invoke(this, this);
        }
        catch (Exception e)
        {
            Console.WriteLine("ERROR DEVICE INFO " + e.ToString());
        }

        Executing = false;
    }
    private async Task<DeviceInfo> GetInfoSync()
    {
        return await _jSRuntime.InvokeAsync<DeviceInfo>("mcDeviceInfo.getInfo", DotNetObjectReference.Create(this));
    }

    /// <summary>
    /// The list contents are whatever the JS helper returns for the element nearest the given
    /// class.
    /// </summary>
    public List<String> GetClosestClassNameAndElement(string? className)
    {
        if (_jSRuntime is IJSInProcessRuntime runtime)
        {
            return runtime.Invoke<List<string>>("mcDeviceInfo.getClosestClassNameAndElement", className);
        }
        else
        {
            return Shared.Utils.TaskExecutor.RunTimeSync(_jSRuntime.InvokeAsync<List<string>>, "mcDeviceInfo.getClosestClassNameAndElement", className);
        }
    }
    public List<String> GetClosestIdAndElement(string? id)
    {
        if (_jSRuntime is IJSInProcessRuntime runtime)
        {
            return runtime.Invoke<List<string>>("mcDeviceInfo.getClosestIdAndElement", id);
        }
        else
        {
            return Shared.Utils.TaskExecutor.RunTimeSync(_jSRuntime.InvokeAsync<List<string>>, "mcDeviceInfo.getClosestIdAndElement", id);
        }

    }
    /// <summary>
    /// JS calls this under the name "onClick".
    /// </summary>
    [JSInvokable("onClick")]
    public void OnJSClick()
    {
        OnClick?.Invoke(this, this);
    }
    
    [JSInvokable("beforeunload")]
    public void Beforeunload()
    {
        OnBeforeUnload?.Invoke(this, this);
    }

    /// <summary>
    /// Upper bounds are inclusive: 575 gives ExtraSmall, 576 gives Small, and 1400 and above give
    /// ExtraExtraLarge.
    /// </summary>
    private DisplaySizes GetDisplaySize(int width)
    {
        return width switch
        {
            <= 575 => DisplaySizes.ExtraSmall,
            <= 767 => DisplaySizes.Small,
            <= 991 => DisplaySizes.Medium,
            <= 1199 => DisplaySizes.Large,
            <= 1399 => DisplaySizes.ExtraLarge,
            _ => DisplaySizes.ExtraExtraLarge
        };
        
    }
    
    /// <summary>
    /// Called from JS as "windowResize"; it updates the size, recomputes the bucket and notifies
    /// subscribers, with nothing awaited.
    /// </summary>
    [JSInvokable("windowResize")]
    public async Task WindowResize(float width, float height)
    {
        ScreenWidth = width;
        ScreenHeight = height;
        DisplaySize = GetDisplaySize((int)width);
        OnScreenResize?.Invoke(this, this);
    }
}
