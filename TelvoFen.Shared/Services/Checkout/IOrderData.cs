/*
 * Order data for checkout: additional products as one string, plus a decimal shipping amount.
 */
namespace TelvoFen.Shared.Services.Checkout
{
    public interface IOrderData
    {
        public string AdditionalProducts { get; set; }

        public decimal ShippingAmount { get; set; }

    }
}
