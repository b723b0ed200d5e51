using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Feed;

public interface IPointsFeed
{
    /// <summary>
    /// Gets the points transaction logs.
    /// </summary>
    /// <returns></returns>
    Task<List<PointsTransactionModel>> GetPointsTransactionLogs();

    /// <summary>
    /// Gets the user points.
    /// </summary>
    /// <returns></returns>
    Task<UserPointsModel> GetUserPoints();
}
