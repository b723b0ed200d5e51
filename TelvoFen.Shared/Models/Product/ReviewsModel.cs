/*
 * A review of a product.
 */
namespace TelvoFen.Shared.Models.Product
{
    public class ReviewsModel
    {
    }
}
