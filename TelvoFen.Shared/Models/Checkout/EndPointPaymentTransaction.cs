/*
 * Bundles what a payment endpoint reports for an order: currency, user, order and business ids,
 * extra checkout properties, the payment transaction, and the shipping and billing details.
 */
using TelvoFen.Shared.DTO;

namespace TelvoFen.Shared.Models.Checkout
{
    public class EndPointPaymentTransaction
    {
        public string Currency { get; set; }
        public string UserId { get; set; }
        public string OrderId { get; set; }
        public string BusinessId { get; set; }
        public CheckoutAdditionalPropertiesDTO AdditionalProperties { get; set; }
        public PaymentTransaction PaymentTransaction { get; set; }
        public CheckoutShippingDTO Shipping { get; set; }
        public BillingDTO Billing { get; set; }
    }
}
