using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Feed;

public interface IRouteFeed
{
    /// <summary>
    /// Gets the amount total weight.
    /// </summary>
    /// <param name="orderId">The order identifier.</param>
    /// <returns></returns>
    Task<decimal> GetAmountTotalWeight(string orderId);

    /// <summary>
    /// Gets route by destination.
    /// </summary>
    /// <param name="destinationId">The destination identifier.</param>
    /// <returns></returns>
    Task<List<FareModel>> GetRouteByDestination(string destinationId);

    /// <summary>
    /// Gets the routes.
    /// </summary>
    /// <returns></returns>
    Task<List<RouteModel>> GetRoutes();
}
