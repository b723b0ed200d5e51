/*
 * Web version of the platform event hooks. RegisterApp attaches a handler to the startup's
 * required-service-ready event, and both that handler and Share have empty bodies here.
 */
using TelvoFen.Shared.Services;
using System;
using TelvoFen.Shared.Enums;

namespace SharedUI.Services;
public class WebEventPlatform : ISpecificEventPlatform
{
    private readonly IStartup _startup;
    public WebEventPlatform(IStartup startup)
    {
        _startup = startup;
    }

    public void RegisterApp()
    {
        _startup.OnReadyRequiredService += StartupOnReadyPages;
    }

    public void Share(string link)
    {

    }

    private async void StartupOnReadyPages(object sender, EventArgs e)
    {

    }
}
