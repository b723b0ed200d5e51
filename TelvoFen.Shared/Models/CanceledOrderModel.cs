/*
 * Records an order's cancellation, with two computed properties that join the reason name and free
 * text into one display value.
 */
namespace TelvoFen.Shared.Models;

using System;

public class CanceledOrderModel
{
    public string OrderId { get; set; }
    public string BusinessId { get; set; }
    public DateTime CancelationDate { get; set; }
    public string ReasonCancelation { get; set; }
    public string ReasonCancelationName { get; set; }
    public string ReasonCancelationCode { get; set; }
    public bool IsCanceledByCustomer { get; set; }
    public string UserEmailWhoCancel { get; set; }
    /// <summary>
    /// Joins name and text with a space and trims, so name "Out of stock" with empty text gives
    /// "Out of stock", and two null parts give "" because null concatenates as empty.
    /// </summary>
    public string ReasonCancelationValue => (ReasonCancelationName + " " + ReasonCancelation).Trim();
    public bool HasReasonCancelation => !string.IsNullOrEmpty(ReasonCancelationValue);
}
