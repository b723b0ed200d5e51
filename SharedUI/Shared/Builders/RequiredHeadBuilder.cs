/*
 * Renders head elements that depend on business settings: the business stylesheet, a theme-color
 * meta tag, an optional favicon, and one apple-touch-icon link per manifest icon. It subscribes to
 * the startup's required-service and theme-color ready events and re-renders on either, so the
 * tags reflect settings that arrive after the first render. Dispose detaches both handlers.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Shared.Constant;
using System.Linq;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Services;

namespace SharedUI.Shared.Builders;

public class RequiredHeadBuilder : ComponentBase, IDisposable
{
    [Inject]
    private IStartup _startup { get; set; }
    [Inject]
    private IRuntimeApp _runtimeApp { get; set; }
    [Inject]
    private IPagesFeed _pagesFeed { get; set; }
    [Inject]
    private IBusinessSettings _businessSettings { get; set; }
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "link");
        builder.AddAttribute(1, "rel", "stylesheet");
        // The stylesheet path is built from the business id, so it changes whenever BusinessId
        // does.
        builder.AddAttribute(2, "href", $"https://s3.amazonaws.com/online.storage/{_businessSettings.BusinessId}/Pwa/Styles/Web/pwa.css");
        builder.CloseElement();

        builder.OpenElement(3, "meta");
        builder.AddAttribute(4, "name", "theme-color");
        // Renders whatever ThemeColor holds at render time. The theme-color ready event triggers
        // another render once HeadBuilder stores the loaded color.
        builder.AddAttribute(5, "content", _businessSettings.ThemeColor);
        builder.CloseElement();

        // The favicon link is added only when a favicon path is set. Its sequence numbers 6 to 8
        // stay reserved either way.
        if (!string.IsNullOrEmpty(_businessSettings.Favicon))
        {
            builder.OpenElement(6, "link");
            builder.AddAttribute(7, "rel", "icon");
            builder.AddAttribute(8, "href", "https://s3.amazonaws.com/" + _businessSettings.Favicon);
            builder.CloseElement();
        }

        // Both a null manifest and a null or empty icon list skip the loop.
        var icons = _businessSettings.manifestJson?.Icons;
        if (icons?.Any() == true)
        {
            foreach (var icon in icons)
            {
                builder.OpenElement(9, "link");
                builder.AddAttribute(10, "rel", "apple-touch-icon");
                // Sizes is lower-cased, so for example "192X192" becomes "192x192".
                builder.AddAttribute(11, "sizes", icon.Sizes.ToLower());
                builder.AddAttribute(12, "href", icon.Src);
                builder.AddAttribute(13, "media", "print");
                builder.AddAttribute(14, "onload", "this.media='all'");
                builder.CloseElement();
            }
        }
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // One handler serves both events, because each only needs a re-render.
        _startup.OnReadyRequiredService += OnReadyRequiredService;
        _startup.OnReadyRequiredThemeColor += OnReadyRequiredService;
    }

    private void OnReadyRequiredService(object sender, EventArgs e)
    {
        // InvokeAsync runs StateHasChanged on the renderer's dispatcher, since the startup events
        // may be raised from another thread.
        InvokeAsync(StateHasChanged);
    }
    /// <summary>
    /// Explicit interface implementation that removes both subscriptions added in OnInitialized.
    /// </summary>
    void IDisposable.Dispose()
    {
        _startup.OnReadyRequiredService -= OnReadyRequiredService;
        _startup.OnReadyRequiredThemeColor -= OnReadyRequiredService;
    }
}
