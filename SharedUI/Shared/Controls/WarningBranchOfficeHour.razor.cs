/*
 * Warns, above the cart or checkout summary, that the branch office does not take orders at the
 * given DateTime. Like the checkout's own check, it applies only to businesses with the
 * "ModalsSchedulesDeliveryOrders" feature and asks the calendar for the availability of that time;
 * the next available time is shown when the calendar gives one.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.Calendars;
using TelvoFen.Shared.ViewModels;

namespace SharedUI.Shared.Controls
{
    public class WarningBranchOfficeHour : ComponentBase
    {
        [Parameter]
        public DateTime DateTime { get; set; }

        [Inject]
        private ICalendarsFeed CalendarsFeed { get; set; }

        [Inject]
        private IBusinessSettings BusinessSettings { get; set; }

        [Inject]
        private ILocalizationService _localizationService { get; set; }

        private AvailabilityResultModel Availability { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            if (!BusinessSettings.HasFeature("ModalsSchedulesDeliveryOrders"))
            {
                Availability = null;
                return;
            }

            Availability = await CalendarsFeed.GetAvailabilityDateTime(DateTime);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Availability is null || Availability.Success)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mc-card warning-branch-office-hour p-3 mb-3");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "mc-error");
            builder.AddContent(4, _localizationService.GetString("WarningBranchOfficeHours"));
            builder.CloseElement();

            if (Availability.NextDateTime.HasValue)
            {
                builder.OpenElement(5, "label");
                builder.AddContent(6, Availability.NextDateTime.Value.ToString("dd/MM/yyyy hh:mm tt"));
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
