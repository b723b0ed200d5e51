namespace TelvoFen.Shared.Feed;

public interface IUserRateFeed
{
    /// <summary>
    /// Rates the order
    /// </summary>
    /// <param name="orderId">order id</param>
    /// <param name="rate">the rate</param>
    /// <param name="review">the review</param>
    /// <returns></returns>
    Task<bool> Rate(string orderId, int rate, string review);
}
