/*
 * Result of a payment step: whether payment succeeded, a response message, the parent origin, and
 * the transaction reported by the endpoint.
 */
namespace TelvoFen.Shared.Models.Checkout
{
    public class MessageResponse
    {
        public MessageResponse(bool successPayment)
        {
            SuccessPayment = successPayment;
        }

        public MessageResponse()
        {

        }

        public string ParentOrigin { get; set; }
        public string ResponseMessage { get; set; }
        public bool SuccessPayment { get; set; }
        public EndPointPaymentTransaction PaymentTransaction { get; set; }
    }
}
