// Stand-in for the services the MAUI BlazorWebView gives the app (Microsoft.AspNetCore.Components.WebView.Maui):
// AddMauiBlazorWebView registers the web view's NavigationManager and IJSRuntime.
// There is no web view here: the navigation manager moves its Uri as a page would, and the JS runtime
// keeps the calls it is asked to make (there is no page to run them) and answers default.
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class BlazorWebViewServiceCollectionExtensions
    {
        public static IServiceCollection AddMauiBlazorWebView(this IServiceCollection services)
        {
            services.AddScoped<NavigationManager, Microsoft.AspNetCore.Components.WebView.WebViewNavigationManager>();
            services.AddScoped<IJSRuntime, Microsoft.AspNetCore.Components.WebView.WebViewJSRuntime>();
            return services;
        }
    }
}

namespace Microsoft.AspNetCore.Components.WebView
{
    public class WebViewNavigationManager : NavigationManager
    {
        /// <summary>The app's address inside the Android web view.</summary>
        public const string AppOrigin = "https://0.0.0.1/";

        public WebViewNavigationManager()
        {
            Initialize(AppOrigin, AppOrigin);
        }

        protected override void NavigateToCore(string uri, NavigationOptions options)
        {
            Uri = ToAbsoluteUri(uri).ToString();
            NotifyLocationChanged(false);
        }
    }

    public class WebViewJSRuntime : IJSRuntime
    {
        /// <summary>The JS functions the app asked for, in order.</summary>
        public List<string> Calls { get; } = new();

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args)
        {
            lock (Calls)
                Calls.Add(identifier);
            return ValueTask.FromResult(default(TValue)!);
        }

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args)
        {
            return InvokeAsync<TValue>(identifier, args);
        }
    }
}
