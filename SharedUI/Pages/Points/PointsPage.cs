/*
 * Shows the signed-in user's points balance and a list of point transactions. On initialization
 * the page asks the points feed for the transaction log and for the user's balance. Each result
 * arrives through a callback that stores it in a field and then asks Blazor to re-render on the
 * component's dispatcher. The render tree draws a header with a localized title and a card holding
 * the total with localized captions. Once at least one transaction is present, it also draws one
 * row per transaction with a divider after each.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using SharedUI.Shared.Controls;

namespace SharedUI.Pages.Points;

/// <summary>
/// The page is reached at the /points route and requires an authorized user under the app's
/// authorization setup.
/// </summary>
[Authorize]
[Route("/points")]
public class PointsPage : ComponentBase
{
    [Inject] private ILocalizationService _localizationService { get; set; }
    [Inject] private IPointsFeed PointsFeed { get; set; }

    /// <summary>
    /// Stays null until the log request's callback runs, which keeps the transaction section out of
    /// the markup.
    /// </summary>
    private List<PointsTransactionModel> PointsTransactionsLogs { get; set; }

    /// <summary>
    /// Shows 0 until the balance arrives, and stays 0 if the balance result is null.
    /// </summary>
    private int TotalPoints { get; set; } = 0;

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // This call starts the requests, and the first render shows the default field values until
        // the callbacks update them.
        GetPointsTransaccionLogs();
    }

    private void GetPointsTransaccionLogs()
    {
        TaskExtension.RunAsync(PointsFeed.GetPointsTransactionLogs(), (List<PointsTransactionModel> logs) =>
        {
            InvokeAsync(() =>
            {
                // The list is assigned inside InvokeAsync, so the field change and StateHasChanged
                // both run on the renderer's synchronization context.
                PointsTransactionsLogs = logs;

                StateHasChanged();
            });
        });

        TaskExtension.RunAsync(PointsFeed.GetUserPoints(), (UserPointsModel result) =>
        {
            // Takes the Remaining figure from the balance result rather than summing the log rows;
            // a null result falls back to 0.
            TotalPoints = result?.Remaining ?? 0;

            // StateHasChanged goes through InvokeAsync so the re-render is dispatched on the
            // renderer's context.
            InvokeAsync(StateHasChanged);
        });
    }

    /// <summary>
    /// Each integer passed to a builder call is a fixed sequence number that Blazor uses to match
    /// frames between renders, so the loop reuses the same numbers on every pass.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<SharedUI.Shared.Controls.TitleHeader>(0);
        __builder.AddComponentParameter(1, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_localizationService.GetString("MyPoints", default(string))));
        __builder.CloseComponent();
        __builder.AddMarkupContent(2, "\r\n\r\n");
        __builder.OpenComponent<SharedUI.Shared.Controls.MainContent>(3);
        __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenElement(5, "section");
            __builder2.AddAttribute(6, "class", "mc-card");
            __builder2.OpenElement(7, "div");
            __builder2.AddAttribute(8, "class", "points-total-container");
            __builder2.OpenElement(9, "div");
            __builder2.AddAttribute(10, "class", "points-total-img");
            __builder2.OpenComponent<TelvoFen.Components.Shared.Controls.LazyLoadImage>(11);
            __builder2.AddComponentParameter(12, "Src", (object)"_content/SharedUI/images/bagde-points.svg");
            __builder2.AddComponentParameter(13, "OnError", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(14, "\r\n            ");
            __builder2.OpenElement(15, "div");
            __builder2.AddAttribute(16, "class", "points-total-wrap");
            __builder2.OpenElement(17, "label");
            __builder2.AddAttribute(18, "class", "points-total-title");
            __builder2.AddContent(19, (object)TotalPoints);
            __builder2.AddContent(20, " ");
            __builder2.OpenElement(21, "span");
            __builder2.AddContent(22, _localizationService.GetString("AccumulatedPoints", default(string)));
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(23, "\r\n                ");
            __builder2.OpenElement(24, "label");
            __builder2.AddAttribute(25, "class", "points-total-subtitle");
            __builder2.AddContent(26, _localizationService.GetString("AccumulatedPointsMessage", default(string)));
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            // Null and empty lists both fail this test, so neither the divider nor the transaction
            // block appears until at least one row exists.
            if (PointsTransactionsLogs?.Count > 0)
            {
                __builder2.OpenElement(27, "div");
                __builder2.AddAttribute(28, "class", "points-transactions-wrap secondary-font");
                __builder2.AddMarkupContent(29, "<div class=\"mc-divider\"></div>");
                foreach (var log in PointsTransactionsLogs)
                {
                    __builder2.OpenElement(30, "div");
                    __builder2.AddAttribute(31, "class", "points-transactions-item");
                    __builder2.OpenElement(32, "label");
                    // Formats the date day-first with a 12-hour clock and an AM/PM designator
                    // taken from the current culture.
                    __builder2.AddContent(33, log.Date.ToString("dd/MM/yyyy hh:mm tt"));
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(34, "\r\n\r\n                        ");
                    __builder2.OpenElement(35, "label");
                    // Negative amounts get the redeemed style and everything else, including 0,
                    // gets the received style; for example, -50 is shown as redeemed and 120 as
                    // received.
                    __builder2.AddAttribute(36, "class", log.Points < 0 ? "points-redeemed" : "points-received");
                    __builder2.AddContent(37, (object)log.Points);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(38, "\r\n                    <div class=\"mc-divider\"></div>");
                }
                __builder2.CloseElement();
            }
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
