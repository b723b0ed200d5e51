/*
 * Records one payment transaction for an order: the total, card details, the payment service used
 * and where the transaction came from, plus the request sent and the raw and split-out response
 * fields.
 */
namespace TelvoFen.Shared.Models.Checkout
{
    public class PaymentTransaction
    {
        public string InvoiceId { get; set; }
        public string OrderId { get; set; }
        public string Ip { get; set; }
        public string PaymentType { get; set; }
        public string NameOwnerCard { get; set; }
        /// <summary>
        /// Decimal keeps amounts exact in base ten, e.g. 0.10 plus 0.20 is exactly 0.30.
        /// </summary>
        public decimal Total { get; set; }
        public string CreditCardMasked { get; set; }
        public string CreditCardType { get; set; }
        public string ExpMonth { get; set; }
        public string ExpYear { get; set; }
        public string RawResponse { get; set; }
        public string ResponseCode { get; set; }
        public string Response { get; set; }
        public string ResponseDescription { get; set; }
        public string AuthCode { get; set; }
        public string BankName { get; set; }
        public string ResponseTransactionId { get; set; }
        public string ResponseOrderId { get; set; }
        public string PaymentServiceId { get; set; }
        public string BusinessId { get; set; }
        public string Request { get; set; }
        public string PaymentServiceCode { get; set; }
        public string TransactionOrigin { get; set; }
    }
}
