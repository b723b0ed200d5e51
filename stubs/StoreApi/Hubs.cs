// Stands in for the store's messaging center: hubs /connection and /trackingConnection, plus POST /stub/orders/{id}/status|location.
using System.Text.Json;
using Microsoft.AspNetCore.SignalR;
using StoreApi.Endpoints;
using TelvoFen.Shared.Models.Tracking;

namespace StoreApi;

public sealed class ConnectionHub : Hub
{
    public override async Task OnConnectedAsync()
    {
        await base.OnConnectedAsync();
        await Clients.Caller.SendAsync("ServerConnected");
    }
}

public sealed class ListenRequest
{
    public string GroupName { get; set; }
    public string UserId { get; set; }
    public string BusinessId { get; set; }
}

public sealed class TrackingHub(Store store) : Hub
{
    public async Task ListenTracking(ListenRequest request)
    {
        if (string.IsNullOrEmpty(request?.GroupName))
        {
            return;
        }

        await Groups.AddToGroupAsync(Context.ConnectionId, request.GroupName);
        string last;
        lock (store.Gate)
        {
            last = store.Orders.TryGetValue(request.GroupName, out var order) && !order.IsCart ? Hubs.Message(order, "LISTEN") : null;
        }

        if (last != null)
        {
            await Clients.Caller.SendAsync("trackingMessage", last);
        }
    }

    public Task RemoveConnectionId(string groupName) =>
        string.IsNullOrEmpty(groupName) ? Task.CompletedTask : Groups.RemoveFromGroupAsync(Context.ConnectionId, groupName);
}

public static class Hubs
{
    public static void MapHubs(this IEndpointRouteBuilder app)
    {
        app.MapHub<ConnectionHub>("/connection");
        app.MapHub<TrackingHub>("/trackingConnection");

        app.MapGet("stub/orders", (Store s) =>
        {
            lock (s.Gate)
            {
                return Results.Json(s.Orders.Values.Where(o => !o.IsCart).OrderByDescending(o => o.Head.Created).Select(o => new
                {
                    o.Head.OrderId, o.Head.OrderIdSequence, o.Head.UserEmail, o.Head.OrderType, o.Head.Status, o.Head.CustomStatus, o.Head.PaymentStatus, o.Head.GrandTotal,
                    NextStatuses = s.Statuses(o.Head.OrderType).Where(st => st.Order > (s.Seed.OrderStatuses.FirstOrDefault(x => x.Code == o.Head.CustomStatus)?.Order ?? 0)).Select(st => st.Code),
                }).ToList());
            }
        });
        app.MapPost("stub/orders/{id}/status", async (HttpContext ctx, Store s, IHubContext<TrackingHub> hub, string id, string code) =>
        {
            code ??= (await ctx.Body<Dictionary<string, string>>())?.GetValueOrDefault("Status");
            string message;
            lock (s.Gate)
            {
                if (!s.Orders.TryGetValue(id, out var order) || order.IsCart)
                {
                    return Results.NotFound("No placed order " + id);
                }

                var status = s.Seed.OrderStatuses.FirstOrDefault(st => st.Code == code && (st.ServiceType == order.Head.OrderType || st.ServiceType == "All"));
                if (status == null)
                {
                    return Results.BadRequest("Status codes for this order: " + string.Join(", ", s.Statuses(order.Head.OrderType).Select(st => st.Code)) + ", Canceled");
                }

                s.SetStatus(order, status.Code);
                var business = s.Business(order.Head.BusinessId);
                if (status.Code == business.CustomFields?.InTransitStatusCode && order.Track.Count == 0)
                {
                    var office = s.BranchOffice(order.Head.BranchOfficeId);
                    order.Track.Add(new LocationsDTO
                    {
                        Latitude = office != null ? (decimal)office.GetLatitude() : 4.6050m,
                        Longitude = office != null ? (decimal)office.GetLongitude() : -74.0890m,
                        AddedAt = DateTime.Now,
                    });
                }

                s.Notify(order.Head.UserId, order.Head.BusinessId, $"Pedido #{order.Head.OrderIdSequence}: {status.Name}", status.Description, status.Description);
                message = Message(order, ListenerTypes.StatusChanged);
            }

            await hub.Clients.Group(id).SendAsync("trackingMessage", message);
            return Results.Json(Api.Done(value: code));
        });
        app.MapPost("stub/orders/{id}/location", async (HttpContext ctx, Store s, IHubContext<TrackingHub> hub, string id, decimal? latitude, decimal? longitude) =>
        {
            var body = await ctx.Body<LocationsDTO>();
            string message;
            lock (s.Gate)
            {
                if (!s.Orders.TryGetValue(id, out var order) || order.IsCart)
                {
                    return Results.NotFound("No placed order " + id);
                }

                var lat = latitude ?? body?.Latitude;
                var lng = longitude ?? body?.Longitude;
                if (lat is null or < -90 or > 90 || lng is null or < -180 or > 180)
                {
                    return Results.BadRequest("latitude and longitude are required");
                }

                order.Track.Add(new LocationsDTO { Latitude = lat.Value, Longitude = lng.Value, AddedAt = DateTime.Now });
                message = Message(order, "LOCATION");
            }

            await hub.Clients.Group(id).SendAsync("trackingMessage", message);
            return Results.Json(Api.Done());
        });
    }

    /// <summary>The tracking message the client parses case-sensitively into a ListenerModel.</summary>
    public static string Message(OrderRec order, string eventName)
    {
        var last = order.Track.LastOrDefault();
        return JsonSerializer.Serialize(new ListenerModel
        {
            Latitude = (double)(last?.Latitude ?? 0),
            Longitude = (double)(last?.Longitude ?? 0),
            ParameterType = "ORDER",
            Parameters = order.Head.OrderId,
            DriverId = order.Track.Count > 0 ? "driver-1" : null,
            Status = order.Head.CustomStatus,
            Event = eventName,
            Locations = order.Track.ToList(),
        });
    }
}
