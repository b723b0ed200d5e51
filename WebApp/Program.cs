/*
 * Starts the WebAssembly client: mounts App and HeadOutlet, registers the app's services and
 * authorization, and sets the default culture before running.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using SharedUI.Extensions;
using WebApp;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddWebDependecies(builder);
builder.Services.AddAuthorizationCore();

var host = builder.Build();
host.SetDefaultCulture();
await host.RunAsync();
