/*
 * Sets the app's default culture after the WebAssembly host is built. It reads a culture name
 * synchronously from the JavaScript blazorCulture.get function, or uses es-MX when that returns
 * null. The result becomes the default culture and UI culture for all threads.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using System.Globalization;

namespace SharedUI.Extensions
{
    public static class WebAssemblyHostExtension
    {
        public static void SetDefaultCulture(this WebAssemblyHost host)
        {
            IJSInProcessRuntime jsRuntime = (IJSInProcessRuntime)host.Services.GetRequiredService<IJSRuntime>();
            string culture = jsRuntime.Invoke<string>("blazorCulture.get");
            CultureInfo cultureInfo = culture != null ? new CultureInfo(culture) : new CultureInfo("es-MX");

            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
        }
    }
}
