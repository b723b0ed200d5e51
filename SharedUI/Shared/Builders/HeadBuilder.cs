/*
 * Writes page head content through HeadContent: description and keyword meta tags, Open Graph
 * tags, a schema.org WebSite JSON-LD block with a search action, the page title and any child
 * content. Description and keywords come from the settings' meta entry matching the business
 * language, chosen in OnInitialized. Missing values fall back to the business name. During
 * prerender, OnInitializedAsync also loads the theme color, stores it in the settings,
 * AppConfigurations and this component, and then signals the startup object.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Shared.Services.Localization;
using TelvoFen.Shared.Models.Business;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Shared.Constant;
using TelvoFen.Shared.Services;

namespace SharedUI.Shared.Builders;

public class HeadBuilder : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }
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

    private string PageTitle { get; set; }
    private string MetaDescription { get; set; }
    private string ThemeColor { get; set; }
    private string MetaKeywords { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HeadContent>(0);
        // The head markup is passed as HeadContent's child content, which places it in the
        // document head.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildHeadContent);
        builder.CloseComponent();
    }

    private void BuildHeadContent(RenderTreeBuilder builder)
    {
        // Each AddMeta call uses three sequence numbers (element, key attribute and content), so
        // the calls start three apart at 2, 5, 9, 12, 15 and 18.
        AddMeta(builder, 2, "name", "description", MetaDescription ?? _businessSettings.BusinessName);
        AddMeta(builder, 5, "name", "keywords", MetaKeywords ?? _businessSettings.BusinessName);
        builder.AddMarkupContent(8, "<meta property=\"og:type\" content=\"website\">");
        AddMeta(builder, 9, "property", "og:title", PageTitle ?? _businessSettings.BusinessName);
        AddMeta(builder, 12, "property", "og:description", _businessSettings.BusinessName);
        AddMeta(builder, 15, "property", "og:url", NavigationManager.Uri);
        // og:image is added only when a logo is set. Its sequence numbers 18 to 20 stay the same
        // whether or not it is rendered.
        if (!string.IsNullOrEmpty(_businessSettings.BusinessLogo))
            AddMeta(builder, 18, "property", "og:image", "https://s3.amazonaws.com/" + _businessSettings.BusinessLogo);

        builder.OpenElement(21, "script");
        builder.AddAttribute(22, "type", "application/ld+json");
        // The JSON is assembled from fixed markup pieces, with the business name and URL added as
        // text content between them.
        builder.AddMarkupContent(23, "{ \"@context\" : \"https://schema.org\", \"@type\" : \"WebSite\", \"name\" : \"");
        builder.AddContent(24, _businessSettings.BusinessName);
        builder.AddMarkupContent(25, "\", \"url\" : \"");
        builder.AddContent(26, _businessSettings.BusinessUrl);
        builder.AddMarkupContent(27, "\", \"potentialAction\": { \"@type\": \"SearchAction\", \"target\": \"");
        builder.AddContent(28, _businessSettings.BusinessUrl);
        builder.AddMarkupContent(29, "/Search/{search_term_string}\", \"query-input\": \"required name=search_term_string\" } }");
        builder.CloseElement();

        builder.OpenElement(30, "title");
        // GetPageTitle falls back to the business name alone when PageTitle is empty.
        builder.AddContent(31, GetPageTitle());
        builder.CloseElement();

        builder.AddContent(32, ChildContent);
    }

    private static void AddMeta(RenderTreeBuilder builder, int sequence, string keyAttribute, string key, string content)
    {
        builder.OpenElement(sequence, "meta");
        builder.AddAttribute(sequence + 1, keyAttribute, key);
        builder.AddAttribute(sequence + 2, "content", content);
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        SetMeta();
    }
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        if (_startup.IsPreRender)
        {
            // One awaited value is assigned to the settings, to AppConfigurations and to
            // ThemeColor. ReadyThemeColor is called afterwards, so handlers see the stored color.
            _businessSettings.ThemeColor = AppConfigurations.ThemeColor = ThemeColor = await _pagesFeed.GetThemeColor();
            _startup.ReadyThemeColor();
        }
    }
    private void SetMeta()
    {
        // Both lookups match the entry whose Language equals the business language. If none
        // matches, the value stays null and the business-name fallback applies.
        MetaDescription = _businessSettings?.MetaInformation?.Find(m => m.Language == _businessSettings.Language)?.MetaDescription;
        MetaKeywords = _businessSettings?.MetaInformation?.Find(m => m.Language == _businessSettings.Language)?.MetaKeywords;
        StateHasChanged();
    }
    /// <summary>
    /// For example, PageTitle "Shoes" with business name "Store" gives "Shoes | Store", and an
    /// empty PageTitle gives "Store".
    /// </summary>
    public string GetPageTitle()
    {
        return string.IsNullOrEmpty(PageTitle) ? _businessSettings.BusinessName : PageTitle + " | " + _businessSettings.BusinessName;
    }

}
