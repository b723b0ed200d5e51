/*
 * Carries the id of an order to validate.
 */
namespace TelvoFen.Shared.Models
{
    public class ValidateOrderModel
    {
        public string OrderId { get; set; }
    }
}
