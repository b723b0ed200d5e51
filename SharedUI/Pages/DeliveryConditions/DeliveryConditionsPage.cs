/*
 * Shows an HTML fragment fetched from the per-language properties feed inside the MainContent
 * layout. The fetch starts during initialization, and the page re-renders once the callback has
 * stored the result.
 */
using System;
using Microsoft.AspNetCore.Components;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using SharedUI.Shared.Builders;
using SharedUI.Shared.Controls;

namespace SharedUI.Pages.DeliveryConditions;

[Route("/DeliveryConditions")]
public class DeliveryConditionsPage : ComponentBase
{
    private string Html { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        _propertiesByLanguageFeed.GetPropertyValueByName("Customer.ServiceInformation").RunAsync(result =>
        {
            // A null result or null property value becomes an empty string. InvokeAsync moves the
            // re-render onto the component's dispatcher, because the callback may run elsewhere.
            Html = result?.PropertyValue ?? String.Empty;
            InvokeAsync(StateHasChanged);
        });
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
__builder.OpenComponent<MainContent>(0);
    __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
        __builder2.OpenElement(2, "div");
        __builder2.AddAttribute(3, "class", "mc-col-12");
        __builder2.AddContent(4, new MarkupString(Html));
        __builder2.CloseElement();
    }));
    __builder.CloseComponent();
    }
    [Inject]
    private IPropertiesByLanguageFeed _propertiesByLanguageFeed { get; set; }
}
