/*
 * Renders an order's detail page: a status timeline, live tracking, delivery address, a searchable
 * product grid and a money summary. After the base page is ready, it subscribes to notifications
 * and asks the order feed for the order header. That callback stores the order, builds the status
 * timeline and then loads the line items before re-rendering. Status codes from push notifications
 * or tracking components schedule a fresh header load. The markup is built by hand in
 * BuildRenderTree and helper methods that share one sequence-number space, and Dispose removes the
 * notification handler added at startup.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Notification;
using TelvoFen.Shared.Models.Orders;
using TelvoFen.Shared.Models.Tracking;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Models;
using SharedUI.Shared.Controls;
using SharedUI.Utils.Print;
using TelvoFen.Components.Utils;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using Microsoft.AspNetCore.Components.Forms;

namespace SharedUI.Pages.Orders;

/// <summary>
/// Authorize limits the page to authenticated users, and the route value orderId binds to the
/// OrderId parameter because Blazor matches route and parameter names without regard to case.
/// </summary>
[Authorize]
[Route("/Orders/{orderId}")]
public class OrderDetailPage : BaseComponentRenderer, IDisposable
{
    [Inject]
    public ILocalizationService _localizationService { get; set; }
    [Inject]
    NavigationManager _navigationManager { get; set; }
    [Inject]
    INotifications _notification { get; set; }
    /// <summary>
    /// Two IOrderFeed properties are injected: this one serves the load path (GetOrderHeader and
    /// GetOrderDetail), while Reorder and CreateTickes use _ordersFeed.
    /// </summary>
    [Inject]
    IOrderFeed _orderFeed { get; set; }
    /// <summary>
    /// The handler is subscribed before the first load so a status notification that arrives while
    /// the order is loading still reaches OnMessage; GetOrderHeader returns void, so the load
    /// continues after this method returns.
    /// </summary>
    protected override async Task OnReadyPage()
    {
        await base.OnReadyPage();
        _notification.OnMessage += OnMessage;
        GetOrderHeader();
    }

    /// <summary>
    /// Also reached again from UpdateOrder. The callback runs its steps in a fixed order: Order is
    /// set first because CreateTickes reads it, then the items are fetched, and only then is a
    /// render requested.
    /// </summary>
    private void GetOrderHeader()
    {
        _orderFeed.SingleOrder(OrderId).RunAsync(async ( order) =>
        {
            Order = order;
            await CreateTickes();
            await GetOrderDetail();

            // StateHasChanged is routed through InvokeAsync so it runs on the component's renderer
            // context, whatever thread the feed callback arrives on.
            await InvokeAsync(() =>
            {
                StateHasChanged();
            });
        });
    }

    /// <summary>
    /// Both lists point at the same fetched list, and AllOrdersDetails is the unfiltered source for
    /// FindProduct; after a reload the grid shows every item even when Keywords still holds text,
    /// until the text changes again.
    /// </summary>
    private async Task GetOrderDetail()
    {
        OrdersDetails = await _orderFeed.GetOrderDetailAsync(OrderId);

        AllOrdersDetails = OrdersDetails;

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }
    /// <summary>
    /// Backing store for Keywords, compared in the setter to skip repeated values.
    /// </summary>
    private string keywords { get; set; }

    [Parameter]
    public string OrderId { get; set; }
    /// <summary>
    /// Bound to the search input on every keystroke (see BuildProducts); the equality check skips
    /// re-filtering when the same text is written back, and any new value re-filters at once.
    /// </summary>
    public string Keywords
    {
        get => keywords;
        set
        {
            if (keywords == value) return;

            keywords = value;
            FindProduct();
        }
    }
    /// <summary>
    /// Stays null until the first header callback, which is why the render methods check it before
    /// reading order fields.
    /// </summary>
    public OrderModel Order { get; set; }
    /// <summary>
    /// The list the product grid iterates, either the full list or a filtered copy built by
    /// FindProduct.
    /// </summary>
    public List<OrdersDetailModel> OrdersDetails { get; set; }
    public List<OrdersDetailModel> AllOrdersDetails { get; set; }
    private List<OrdersStatusModel> OrderStatus { get; set; }

    /// <summary>
    /// Timeline rows read by BuildStatusTrack; before the first load it is null and renders as no
    /// steps.
    /// </summary>
    private List<StatusTickets> StatusTickets { get; set; }

    [Inject]
    private IMcToast _toast { get; set; }
    [Inject]
    private IPrintService _printService { get; set; }
    [Inject]
    private IBusinessSettings _businessSettings { get; set; }
    [Inject]
    private IOrderFeed _ordersFeed { get; set; }
    /// <summary>
    /// Runs from the header button. The reorder call's bool decides the outcome: on true a success
    /// toast is shown and the app navigates to the root with forceLoad and replace both false, and
    /// on false an error toast is shown.
    /// </summary>
    private async Task Reorder()
    {
        bool reorder;

        reorder = await _ordersFeed.Reorder(OrderId);
        // These are the feed's own GetOrderHeader and GetOrderDetail members, not this page's
        // private methods with the same names.
        _ordersFeed.GetOrderHeader();
        _ordersFeed.GetOrderDetail();



        if (reorder)
        {
            await _toast.Show(_localizationService.GetString("OrderRemadeMessage"), "success");
            _navigationManager.NavigateTo("/", false, false);
        }
        else
            await _toast.Show(_localizationService.GetString("UnableToReorderError"), "error");

    }
    /// <summary>
    /// Trims Keywords and keeps items whose Description or IdReference contains it,
    /// case-insensitively with invariant culture; a null field counts as no match. For example " ab
    /// " keeps an item with Description "Cabbage" or IdReference "AB-1". Empty or blank text
    /// restores the full list. Also wired to the search button.
    /// </summary>
    public void FindProduct()
    {
        if (!string.IsNullOrEmpty(Keywords?.Trim()))
            OrdersDetails = AllOrdersDetails.Where(d => (d.Description?.Contains(Keywords.Trim(), StringComparison.InvariantCultureIgnoreCase) ?? false)
                || (d.IdReference?.Contains(Keywords.Trim(), StringComparison.InvariantCultureIgnoreCase) ?? false)
            ).ToList();
        else
            OrdersDetails = AllOrdersDetails;

        InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }
    /// <summary>
    /// Builds the timeline rows. A canceled order gets a single completed "Cancelada" row.
    /// Otherwise every status for the order's id and type becomes a row, with those up to and
    /// including the current status marked Success.
    /// </summary>
    private async Task CreateTickes()
    {
        OrderStatus = await _ordersFeed.GetAllStatus();

        if (Order is not null)
        {
            if (Order.IsCanceled == true)
            {
                // With no ReasonsCancelation, the null-conditional chain stops before ToString and
                // its argument, so Date is null rather than an exception.
                StatusTickets =
                [
                    new()
                        {
                            Name = "Cancelada",
                            Date = Order.ReasonsCancelation?.CancelationDate.ToString(Order.ReasonsCancelation.CancelationDate.Date == DateTime.Now.Date ? "hh:mm tt" : "dd/MM/yyyy hh:mm tt"),
                            Description = Order.ReasonsCancelation?.ReasonCancelationName ?? string.Empty,
                            Success = true,
                        }
                ];
            }
            else
            {
                List<OrdersStatusModel> allOrdersStatus = await _ordersFeed.GetInfoOrderStatus(Order.OrderId, Order.OrderType);

                // The current status is matched on CustomStatus when the CustomOrderStatus feature
                // is on, and on Status otherwise.
                OrdersStatusModel order = allOrdersStatus.ToList().Find(statu => statu.Code == (_businessSettings.HasFeature("CustomOrderStatus") ? Order.CustomStatus : Order.Status));
                // Position of the current status, or -1 when no status code matches; -1 leaves
                // every row not Success and not Current.
                var index = order is null ? -1 : allOrdersStatus.IndexOf(order);

                StatusTickets = [];

                foreach (var item in allOrdersStatus)
                {
                    // For statuses [Received, Preparing, Sent, Delivered] with current Sent, index
                    // is 2: the first three rows are Success, only Sent is Current, and Delivered
                    // is neither.
                    bool success = index != -1 && !(allOrdersStatus.IndexOf(item) > index);

                    StatusTickets.Add(new()
                    {
                        Date = item.LastModified?.ToString(item.LastModified?.Date == DateTime.Now.Date ? "hh:mm tt" : "dd/MM/yyyy hh:mm tt") ?? string.Empty,
                        Description = item.Description ?? string.Empty,
                        Name = item.Name,
                        Success = success,
                        Current = allOrdersStatus.IndexOf(item) == index
                    });
                }
            }
        }
    }
    /// <summary>
    /// EventCallback target for TrackingComponent and ListenerTracking; it passes the reported
    /// status into the same path as push notifications.
    /// </summary>
    public void ListenerChanges(ListenerModel e)
    {
        UpdateOrder(e.Status);
    }
    /// <summary>
    /// The payload is converted to a status-change model, and the message is ignored when that
    /// gives null.
    /// </summary>
    private void OnMessage(object? sender, PayloadNotification e)
    {
        var model = e?.PayloadTo<StatusChangeNotificatioModel>();

        if (model is null) return;

        UpdateOrder(model.StatusCode);
    }
    /// <summary>
    /// Empty codes and a code equal to the current CustomStatus are ignored, whichever status field
    /// the timeline uses. Any other code schedules GetOrderHeader half a second later through
    /// TimerUtils under the key "StatusChanged".
    /// </summary>
    private void UpdateOrder(string statusCode)
    {
        if (string.IsNullOrEmpty(statusCode)) return;

        if (Order?.CustomStatus == statusCode) return;

        TimerUtils.InvokeSimple(TimeSpan.FromSeconds(.5), () =>
                {
                    GetOrderHeader();
                }, "StatusChanged");
    }

    /// <summary>
    /// Two-column layout: the left section holds header, tracking, timeline, delivery and products,
    /// and the right holds the summary. Sequence numbers are constants, and each helper owns its
    /// own range (9–19 header, 20–46 tracking, 47–72 timeline, 73–95 delivery, 96–148 products,
    /// 152–186 summary), so the diff can match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MainContent>(0);
        builder.AddComponentParameter(1, "ClassForContent", "container-lg m-auto my-3 not-mc-row");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(3, "div");
            content.AddAttribute(4, "class", "row");

            content.OpenElement(5, "section");
            content.AddAttribute(6, "class", "col-12 col-md-7 col-lg-8 mb-3");
            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", "panel-rounded");

            BuildHeader(content);

            // Before the first load only the header and an empty timeline render, because
            // tracking, delivery and summary all dereference Order.
            if (Order is not null)
                BuildTracking(content);

            BuildStatusTrack(content);

            if (Order is not null)
                BuildDeliveryInfo(content);

            // Checks the full list rather than OrdersDetails, so the search box stays visible when
            // a filter matches nothing.
            if (AllOrdersDetails?.Count > 0)
                BuildProducts(content);

            content.CloseElement();
            content.CloseElement();

            content.AddMarkupContent(149, "\n");

            content.OpenElement(150, "section");
            content.AddAttribute(151, "class", "col-12 col-md-5 col-lg-4");

            if (Order is not null)
                BuildSummary(content);

            content.CloseElement();

            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Title row; the Reorder button appears only once the order has items.
    /// </summary>
    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "border-bottom border-3 p-4 position-sticky top-0 bg-white z-index-3 sticky-sync-header");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "row align-items-center");
        builder.AddMarkupContent(13, "<div class=\"col-12 col-lg-6\"><h4 class=\"main-color mb-lg-0\"><strong>Detalle de la orden</strong></h4></div>");

        if (AllOrdersDetails?.Count > 0)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "col-12 col-lg-6");
            builder.OpenElement(16, "button");
            builder.AddAttribute(17, "class", "mc-btn mc-btn-primary w-100");
            // Creating the callback with this as receiver makes the page re-render after Reorder's
            // task completes.
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Reorder));
            builder.AddContent(19, _localizationService.GetString("Reorder"));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// When the order's CustomStatus equals the configured in-transit code, this shows a tracking
    /// heading, a driver card if one is assigned, and TrackingComponent. Otherwise it renders only
    /// ListenerTracking. Both report changes through ListenerChanges.
    /// </summary>
    private void BuildTracking(RenderTreeBuilder builder)
    {
        if (Order.CustomStatus == _businessSettings.CustomFields.InTransitStatusCode)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "p-3");
            builder.AddMarkupContent(22, "<h5>Rastrea tu pedido</h5>");

            if (Order.HasDriver)
            {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "driver-content");

                builder.OpenElement(25, "img");
                builder.AddAttribute(26, "class", "profile-image");
                builder.AddAttribute(27, "src", Order.Driver.ProfileImage.GetUrlImage());
                builder.AddAttribute(28, "alt", Order.Driver.FullUserName);
                builder.CloseElement();

                builder.AddMarkupContent(29, "\n");

                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "drive-info");

                builder.OpenElement(32, "label");
                builder.AddAttribute(33, "class", "driver-full-name");
                builder.AddContent(34, Order.Driver.FullUserName);
                builder.CloseElement();

                builder.AddMarkupContent(35, "\n");

                builder.OpenElement(36, "label");
                builder.AddAttribute(37, "class", "driver-phone");
                builder.OpenElement(38, "a");
                // A tel: link so the phone number can be dialed from the browser.
                builder.AddAttribute(39, "href", "tel:" + Order.Driver.PhoneNumber);
                builder.AddContent(40, Order.Driver.PhoneNumber);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenComponent<TrackingComponent>(41);
            builder.AddComponentParameter(42, "TrackingId", Order.OrderId);
            builder.AddComponentParameter(43, "Listener", EventCallback.Factory.Create<ListenerModel>(this, ListenerChanges));
            builder.CloseComponent();

            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<ListenerTracking>(44);
            builder.AddComponentParameter(45, "TrackingId", Order.OrderId);
            builder.AddComponentParameter(46, "Listener", EventCallback.Factory.Create<ListenerModel>(this, ListenerChanges));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// One step per ticket; the dot gets the "completed" class when the ticket's Success is true,
    /// and each step shows name, formatted date and description.
    /// </summary>
    private void BuildStatusTrack(RenderTreeBuilder builder)
    {
        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "p-3");
        builder.AddMarkupContent(49, "<h5>Estado de tu orden</h5>\n");
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "order-track");

        // Falls back to an empty list before CreateTickes has run.
        foreach (var ticket in StatusTickets ?? new List<StatusTickets>())
        {
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "order-track-step");

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "order-track-status");
            builder.OpenElement(56, "span");
            builder.AddAttribute(57, "class", "order-track-status-dot " + (ticket.Success ? "completed" : string.Empty));
            builder.CloseElement();
            builder.AddMarkupContent(58, "\n<span class=\"order-track-status-line\"></span>");
            builder.CloseElement();

            builder.AddMarkupContent(59, "\n");

            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "order-track-text");

            builder.OpenElement(62, "p");
            builder.AddAttribute(63, "class", "order-track-text-stat");
            builder.AddContent(64, ticket.Name);
            builder.CloseElement();

            builder.AddMarkupContent(65, "\n");

            builder.OpenElement(66, "span");
            builder.AddAttribute(67, "class", "order-track-text-date");
            builder.AddContent(68, ticket.Date);
            builder.CloseElement();

            builder.AddMarkupContent(69, "\n");

            builder.OpenElement(70, "span");
            builder.AddAttribute(71, "class", "order-track-text-sub");
            builder.AddContent(72, ticket.Description);
            builder.CloseElement();

            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Shows the shipping address, or an empty paragraph when there is none; the note heading is
    /// added only when ShowUserNotes is true.
    /// </summary>
    private void BuildDeliveryInfo(RenderTreeBuilder builder)
    {
        builder.OpenElement(73, "div");
        builder.AddAttribute(74, "class", "border-top");
        builder.OpenElement(75, "div");
        builder.AddAttribute(76, "class", "p-3");
        builder.OpenElement(77, "h5");
        // BuildIcon consumes sequence numbers 78 to 81, so the next frame starts at 82; the same
        // four-number gap follows at 91 and 101.
        BuildIcon(builder, 78, PhosphorIconNames.MapPin);
        builder.AddMarkupContent(82, " Dirección de entrega\n");
        builder.CloseElement();
        builder.AddMarkupContent(83, "\n");
        builder.OpenElement(84, "p");
        builder.AddContent(85, Order.ShippingAddress?.FullAddress);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        if (Order.ShowUserNotes)
        {
            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "border-top");
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "p-3");
            builder.OpenElement(90, "h5");
            BuildIcon(builder, 91, PhosphorIconNames.Note);
            builder.AddMarkupContent(95, "\nNota del pedido\n");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Search box plus a card per item, showing an image link to the product page, a quantity
    /// badge, the description and optional notes.
    /// </summary>
    private void BuildProducts(RenderTreeBuilder builder)
    {
        builder.OpenElement(96, "div");
        builder.AddAttribute(97, "class", "border-top");
        builder.OpenElement(98, "div");
        builder.AddAttribute(99, "class", "p-3");

        builder.OpenElement(100, "h5");
        BuildIcon(builder, 101, PhosphorIconNames.Package);
        builder.AddMarkupContent(105, "\nProductos en el pedido\n");
        builder.CloseElement();

        builder.AddMarkupContent(106, "\n");

        builder.OpenElement(107, "div");
        builder.AddAttribute(108, "class", "mc-search-input");

        builder.OpenElement(109, "button");
        builder.AddAttribute(110, "class", "btn-search");
        builder.AddAttribute(111, "aria-label", "Regresar");
        builder.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, FindProduct));
        builder.AddMarkupContent(113, "<i class=\"ph-magnifying-glass-bold ph-lg icon-search\"></i>");
        builder.CloseElement();

        builder.AddMarkupContent(114, "\n");

        builder.OpenElement(115, "input");
        builder.AddAttribute(116, "type", "text");
        builder.AddAttribute(117, "name", "Keywords");
        builder.AddAttribute(118, "placeholder", "Buscar productos");
        builder.AddAttribute(119, "class", "input-search");
        builder.AddAttribute(120, "aria-label", _localizationService.GetString("Search"));
        builder.AddAttribute(121, "value", BindConverter.FormatValue(Keywords));
        // CreateBinder writes each input event's text into Keywords, whose setter filters
        // immediately; SetUpdatesAttributeName("value") tells the renderer this handler owns the
        // value attribute so the DOM text stays in sync.
        builder.AddAttribute(122, "oninput", EventCallback.Factory.CreateBinder(this, value => Keywords = value, Keywords));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        builder.CloseElement();

        builder.AddMarkupContent(123, "\n");

        builder.OpenElement(124, "div");
        builder.AddAttribute(125, "class", "grid-product-responsive");

        // Iterates the possibly filtered list, so typing changes which cards render.
        foreach (var detail in OrdersDetails)
        {
            builder.OpenElement(126, "div");
            builder.AddAttribute(127, "class", "mc-card");

            builder.OpenElement(128, "div");
            builder.AddAttribute(129, "class", "mc-image mc-image-fit-contain");
            builder.OpenElement(130, "a");
            // The product URL is IdReference followed by the description run through
            // FriendlyQueryString; a null description leaves the last segment empty.
            builder.AddAttribute(131, "href", "/Product/Detail/" + detail.IdReference + "/" + detail.Description?.FriendlyQueryString());
            builder.OpenComponent<TelvoFen.Components.Shared.Controls.LazyLoadImage>(132);
            builder.AddComponentParameter(133, "Src", detail.ImageUrl?.GetUrlImage());
            builder.AddComponentParameter(134, "Alt", detail.Description);
            builder.AddComponentParameter(135, "OnError", false);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(136, "\n");

            builder.OpenElement(137, "label");
            builder.AddAttribute(138, "class", "mc-label mc-label-title mc-label-no-margin");
            builder.OpenElement(139, "span");
            builder.AddAttribute(140, "class", "mc-badge-quantity");
            // The "0" custom format prints no decimals and rounds, so a quantity of 2.6 shows as
            // 3.
            builder.AddContent(141, $"{detail.Quantity:0}");
            builder.CloseElement();
            builder.AddContent(142, detail.Description);
            builder.CloseElement();

            if (detail.ShowNotes)
            {
                builder.OpenElement(143, "label");
                builder.AddAttribute(144, "class", "mc-label mc-label-title mc-label-no-margin");
                builder.OpenElement(145, "span");
                builder.AddAttribute(146, "class", "mc-badge-quantity");
                builder.AddMarkupContent(147, "<b>Notas:</b> ");
                builder.AddContent(148, detail.Comment);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Summary card with the order number and amounts, each prefixed with the currency symbol and
    /// formatted "#,##0.00", followed by any additional properties with non-blank values.
    /// </summary>
    private void BuildSummary(RenderTreeBuilder builder)
    {
        builder.OpenElement(152, "div");
        builder.AddAttribute(153, "class", "panel-rounded p-3 position-sticky top-0 z-index-3 sticky-sync-header");
        builder.AddMarkupContent(154, "<h6><strong>Datos de la orden</strong></h6>\n");

        builder.OpenElement(155, "dl");
        builder.AddAttribute(156, "class", "grid-col-2 g-equals gap-2 fs-14");

        builder.AddMarkupContent(157, "<dt><strong>Orden no.:</strong></dt>\n");
        builder.OpenElement(158, "dd");
        builder.AddContent(159, Order.OrderId);
        builder.CloseElement();

        builder.AddMarkupContent(160, "\n");
        builder.AddMarkupContent(161, "<dt><strong>Subtotal:</strong></dt>\n");
        builder.OpenElement(162, "dd");
        builder.AddContent(163, _businessSettings.CurrencySymbol + Order.SubTotal.ToString("#,##0.00"));
        builder.CloseElement();

        builder.AddMarkupContent(164, "\n");
        builder.AddMarkupContent(165, "<dt><strong>Descuento:</strong></dt>\n");
        builder.OpenElement(166, "dd");
        // Order-level and shipping discounts are shown as one figure, e.g. 10 and 5 print as
        // 15.00.
        builder.AddContent(167, _businessSettings.CurrencySymbol + (Order.DiscountAmount + Order.ShippingDiscount).ToString("#,##0.00"));
        builder.CloseElement();

        builder.AddMarkupContent(168, "\n");
        builder.AddMarkupContent(169, "<dt><strong>Envío:</strong></dt>\n");
        builder.OpenElement(170, "dd");
        // In the current culture's separators, 1234.5 prints as 1,234.50 after the symbol.
        builder.AddContent(171, _businessSettings.CurrencySymbol + Order.ShippingAmount.ToString("#,##0.00"));
        builder.CloseElement();

        builder.AddMarkupContent(172, "\n");
        builder.AddMarkupContent(173, "<dt><strong>Impuestos:</strong></dt>\n");
        builder.OpenElement(174, "dd");
        builder.AddContent(175, _businessSettings.CurrencySymbol + Order.TaxAmount.ToString("#,##0.00"));
        builder.CloseElement();

        builder.AddMarkupContent(176, "\n");
        builder.AddMarkupContent(177, "<dt><strong>Total:</strong></dt>\n");
        builder.OpenElement(178, "dd");
        builder.AddContent(179, _businessSettings?.CurrencySymbol + Order.Total.ToString("#,##0.00"));
        builder.CloseElement();

        // Properties whose value is null or whitespace are skipped, so only filled-in fields
        // appear as label and value pairs.
        foreach (var property in Order?.AdditionalProperties ?? new List<AdditionalPropertiesOrderModel>())
        {
            if (string.IsNullOrEmpty(property.Value?.Trim())) continue;

            builder.OpenElement(180, "dt");
            builder.OpenElement(181, "strong");
            builder.AddContent(182, property.PropertyUserName);
            builder.AddContent(183, ":");
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(184, "\n");

            builder.OpenElement(185, "dd");
            builder.AddContent(186, string.IsNullOrEmpty(property.Value) ? "-" : property.Value);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Removes the handler added in OnReadyPage so notifications stop calling into this page once
    /// it is disposed.
    /// </summary>
    public void Dispose()
    {
        base.Dispose();
        _notification.OnMessage -= OnMessage;
    }

    /// <summary>
    /// Uses four consecutive sequence numbers starting at sequence, so each caller must leave
    /// sequence through sequence+3 free.
    /// </summary>
    private static void BuildIcon(RenderTreeBuilder builder, int sequence, PhosphorIconNames icon)
    {
        builder.OpenComponent<PhosphorIcon>(sequence);
        builder.AddComponentParameter(sequence + 1, "IconName", icon);
        builder.AddComponentParameter(sequence + 2, "Weight", IconWeight.Bold);
        builder.AddComponentParameter(sequence + 3, "CssClass", "ph-xl align-middle");
        builder.CloseComponent();
    }

}
