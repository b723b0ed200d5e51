// Stands in for the store's backend API and its messaging hubs, and serves the Blazor WebAssembly client on the same origin.
using System.Text.RegularExpressions;
using StoreApi;
using StoreApi.Endpoints;

var builder = WebApplication.CreateBuilder(args);

// Serve the client's files (WebApp's wwwroot and _framework) from the build output in every environment, not only in Development.
builder.WebHost.UseStaticWebAssets();

builder.Services.ConfigureHttpJsonOptions(options =>
{
    // The client reads responses case-insensitively, but a few readers (tracking, regulations, CMS property values) are
    // case-sensitive and expect the C# names, so the stand-in writes names exactly as declared.
    options.SerializerOptions.PropertyNamingPolicy = null;
    options.SerializerOptions.DictionaryKeyPolicy = null;
});
builder.Services.AddSignalR().AddJsonProtocol(options =>
{
    options.PayloadSerializerOptions.PropertyNamingPolicy = null;
    options.PayloadSerializerOptions.PropertyNameCaseInsensitive = true;
});
builder.Services.AddSingleton<Store>();

var app = builder.Build();
var log = app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("StoreApi");
app.Services.GetRequiredService<Store>();

// The client builds URLs from values that may be empty ("api/x//y", "api/x/y/"): give such segments the placeholder "_"
// so that they still reach their route; Api.Clean turns it back into null.
app.Use(async (context, next) =>
{
    var path = context.Request.Path.Value ?? string.Empty;
    if (path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase))
    {
        var fixedPath = Regex.Replace(path, "/(?=/|$)", "/_");
        if (fixedPath != path)
        {
            context.Request.Path = fixedPath;
        }
    }

    await next();
});

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.UseRouting();

app.MapStartEndpoints();
app.MapCatalogEndpoints();
app.MapAccountEndpoints();
app.MapCartEndpoints();
app.MapCustomerEndpoints();
app.MapHubs();

app.Map("api/{**rest}", (HttpContext context) =>
{
    log.LogWarning("No stand-in route for {Method} {Path}", context.Request.Method, context.Request.Path);
    return Results.NotFound();
});
app.MapFallbackToFile("index.html");

app.Run();
