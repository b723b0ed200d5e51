/*
 * The products a search found.
 */
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.DTO.Requests;

public class SearchResultDTO
{
    public List<ProductModel> Products { get; set; }
}
