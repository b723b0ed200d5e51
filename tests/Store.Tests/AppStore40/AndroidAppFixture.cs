using System.Net;
using Android.App;
using Android.Content;
using AppStore_40;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace Store.Tests.AppStore40;

/// <summary>
/// What the Android app's tests share, set up before any of them opens StoreDB.db:
/// the app's private files (ApplicationData, which is $XDG_CONFIG_HOME on Linux) in a temp folder, and the backend
/// stand-in (stubs/StoreApi) in process on a free local port, which the app's setting HostEnvironment points at.
/// SqliteConnectionService keeps one static connection (the first path opened wins) and the app keeps state in statics
/// (INotifications.Instance, AppConfigurations), so these tests run one at a time in one collection.
/// </summary>
public sealed class AndroidAppFixture : IDisposable
{
    private readonly string _xdgConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    private readonly WebApplicationFactory<StoreApi.Store> _api;

    public AndroidAppFixture()
    {
        AppData = Directory.CreateTempSubdirectory("AppStore40-").FullName;
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);

        _api = new WebApplicationFactory<StoreApi.Store>();
        _api.UseKestrel(options => options.Listen(IPAddress.Loopback, 0));
        _api.StartServer();
        var address = _api.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        Environment.SetEnvironmentVariable("STORE_HostEnvironment", address.TrimEnd('/') + "/");
    }

    /// <summary>The app's private files folder, where StoreDB.db is kept.</summary>
    public string AppData { get; }

    /// <summary>The system starting the app's MainActivity (a new app, with its own services).</summary>
    public MainActivity Launch() => (MainActivity)Activity.Launch(new Intent(null, typeof(MainActivity)));

    public void Dispose()
    {
        _api.Dispose();
        Environment.SetEnvironmentVariable("STORE_HostEnvironment", null);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _xdgConfigHome);
        Directory.Delete(AppData, true);
    }
}

[CollectionDefinition(Name)]
public class AndroidAppCollection : ICollectionFixture<AndroidAppFixture>
{
    public const string Name = "Android app";
}
