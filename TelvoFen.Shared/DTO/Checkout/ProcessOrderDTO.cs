/*
 * Carries everything needed to process one checkout order: business and branch office, buyer and
 * delivery address, delivery and payment choices, amounts, status and e-mail settings.
 * ProcessOrderDTO is the request root and references the three smaller types below. TransactionLog
 * records the answer to a payment attempt, and CustomMailNotification describes an extra
 * notification mail. PaymentInfo holds the card as the buyer entered it. PaymentHasBeenProcessed
 * and SkipSaveCreditCard are plain flags that the code consuming this request reads.
 */
using TelvoFen.Shared.Models.Checkout;

namespace TelvoFen.Shared.DTO.Checkout;

public class ProcessOrderDTO
{
    public string BusinessId { get; set; }
    public string BranchOfficeId { get; set; }
    public string Language { get; set; }
    public string Ip { get; set; }
    public string OrderId { get; set; }
    public string TransactionOrigin { get; set; }
    public string CashCurrencyCode { get; set; }
    /// <summary>
    /// Total, Discount, CashAmount and ShippingAmount all default to zero, so a caller that sets
    /// none of them sends 0 for each.
    /// </summary>
    public decimal Total { get; set; } = 0;
    public decimal Discount { get; set; } = 0;
    public decimal CashAmount { get; set; } = 0;
    public string PickupDate { get; set; }
    public string Identification { get; set; }
    public string PaymenthMethodCode { get; set; }
    public string PaymenthMethodName { get; set; }
    public string UserNotes { get; set; }
    public string OrderType { get; set; }
    public CustomMailNotification CustomMailNotification { get; set; }
    public string DeliveryTypeName { get; set; }
    public string DeliveryType { get; set; }
    public string UserId { get; set; }
    /// <summary>
    /// Neither dictionary has an initializer, and neither do the nested objects, so all of them
    /// stay null until a caller assigns them.
    /// </summary>
    public Dictionary<string, string> AdditionalPropertiesToEmail { get; set; }
    public string MainCurrencySymbol { get; set; }
    public string BranchOfficeName { get; set; }
    public string UserName { get; set; }
    public string CreditCardId { get; set; }
    public string InitialStatusOrder { get; set; }
    public string Status { get; set; }
    public Dictionary<string, string> CustomPropertiesToSave { get; set; }
    public decimal ShippingAmount { get; set; } = 0;
    public UserAddressDTO DeliveryAddress { get; set; }
    public TransactionLog TransactionLog { get; set; }
    public bool PaymentHasBeenProcessed { get; set; }
    public PaymentInfo PaymentInfo { get; set; }
    public string EmailCC { get; set; }
    public bool SkipSaveCreditCard { get; set; }
    public MessageResponse MessageResponse { get; set; }
}
/// <summary>
/// Records the outcome of one payment attempt as text: an error code and description, the response
/// and raw response, payment and card type, the authorization code, and the order and transaction
/// ids returned with the answer.
/// </summary>
public class TransactionLog
{
    public string ErrorCode { get; set; }
    public string ErrorDescription { get; set; }
    public string Response { get; set; }
    public string PaymentType { get; set; }
    public string CreditCardType { get; set; }
    public string RawResponse { get; set; }
    public string AuthCode { get; set; }
    public string ResponseOrderId { get; set; }
    public string ResponseTransactionId { get; set; }
}
public class CustomMailNotification
{
    public string Type { get; set; }
    public string Body { get; set; }
    public string Detail { get; set; }
}
/// <summary>
/// Card details kept as strings as entered, so expiry month and year carry no numeric type or range
/// check at this level.
/// </summary>
public class PaymentInfo
{
    public string CreditCartNumber { get; set; }
    public string Cvv { get; set; }
    public string ExpirationMonth { get; set; }
    public string ExpirationYear { get; set; }
    public string CardholderName { get; set; }
    public string Identification { get; set; }
    public string IssuingBank { get; set; }
}
