/*
 * Pairs an ObjectId with a BusinessId; both may be null.
 */
namespace TelvoFen.Shared.DTO
{
    public class CategoriesBrandDTO
    {
        public string? ObjectId { get; set; }
        public string? BusinessId { get; set; }  
    }
}
