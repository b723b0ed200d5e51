using TelvoFen.Shared.DTO;

namespace TelvoFen.Shared.Models.Checkout
{
    public class CheckoutModel
    {
        public string Ip { get; set; }
        public string UserNotes { get; set; }
        public string InternalSessionId { get; set; }
        public string UserId { get; set; }
        public bool AcceptTermsAndConditions { get; set; }

        // Representa la información del cliente y su información de envío
        public CheckoutBillingDTO CheckoutBilling { get; set; }
        public CheckoutShippingDTO CheckoutShipping { get; set; }

        // Propiedades adicionales que el PF nos puede sugerir para obtener como resultado de una transacción.
        public CheckoutAdditionalPropertiesDTO AdditionalProperties { get; set; }
        public decimal TaxAmount { get; set; }
        public bool SaveTransactionLogs { get; set; }
    }
}
