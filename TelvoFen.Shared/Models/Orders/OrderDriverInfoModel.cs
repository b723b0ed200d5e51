/*
 * The driver delivering an order.
 */
namespace TelvoFen.Shared.Models.Orders
{
    /// <summary>
    /// All three properties are plain strings with no checks, so any may be null or empty.
    /// </summary>
    public class OrderDriverInfoModel
    {
        public string FullUserName { get; set; }
        public string PhoneNumber { get; set; }
        public string ProfileImage { get; set; }
    }
}
