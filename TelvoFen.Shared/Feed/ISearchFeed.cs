using TelvoFen.Shared.DTO.Requests;
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Feed;

public interface ISearchFeed
{
    /// <summary>
    /// Finds the products asynchronous.
    /// </summary>
    /// <param name="dto">List of data to create the search criteria</param>
    /// <returns></returns>
    Task<List<ProductModel>> FindProductsAsync(FindProductsDTO dto);
}
