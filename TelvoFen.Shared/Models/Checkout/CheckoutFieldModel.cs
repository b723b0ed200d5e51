/*
 * Which optional fields the card form asks for.
 */
namespace TelvoFen.Shared.Models.Checkout
{
    public class CheckoutFieldModel
    {
        public bool CardholderName { get; set; }
        public bool BillingAddress { get; set; }
        public bool CardIssuingBank { get; set; }
    }
}
