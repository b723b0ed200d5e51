/*
 * A user's rating (and review) of an object, such as an order.
 */
namespace TelvoFen.Shared.DTO.UserRate;

public class SetRatingDTO
{
    public string BusinessId { get; set; }
    public string UserId { get; set; }
    public string ObjectId { get; set; }
    public string RatingType { get; set; }
    public int Rating { get; set; }
    public string Review { get; set; }
}
