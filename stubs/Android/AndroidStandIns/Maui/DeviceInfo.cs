// Stand-in for Microsoft.Maui.Devices.DeviceInfo and DevicePlatform on Android (Microsoft.Maui.Essentials, net10.0-android).
// The net10.0 build of Essentials answers "Unknown"; on the device the platform is Android.
namespace Microsoft.Maui.Devices;

public readonly struct DevicePlatform
{
    readonly string devicePlatform;

    DevicePlatform(string devicePlatform)
    {
        this.devicePlatform = devicePlatform;
    }

    public static DevicePlatform Android { get; } = new("Android");

    public override string ToString() => devicePlatform ?? string.Empty;
}

public static class DeviceInfo
{
    public static DevicePlatform Platform => DevicePlatform.Android;
}
