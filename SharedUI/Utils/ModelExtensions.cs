/*
 * Adds a lookup that turns an order's status code into a localized description.
 */
using System.Collections.Generic;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services.Localization;

namespace SharedUI.Utils;

public static class ModelExtensions
{
    /// <summary>
    /// Descriptions are resolved once, when the class is first used, so they stay in the language
    /// active at that moment.
    /// </summary>
    static readonly Dictionary<string, string> KnownOrderStatesDictionary = new()
    {
        { "ORDERPROCESSED", LocalizationService.GetString("OrderStateOrderProcessed") },
        { "ORDERRECEIVED", LocalizationService.GetString("OrderStateOrderReceived") },
        { "ODERSENT", LocalizationService.GetString("OrderStateOrderSent") },
        { "ORDERCOMPLETED", LocalizationService.GetString("OrderStateOrderCompleted") },
        { "ORDER", LocalizationService.GetString("OrderStateOrder") },
        { "ONLINEPAYMENTSTORE", LocalizationService.GetString("OrderStateOnlinePaymentStore") },
        { "DELIVERYVERSUSPAYMENT", LocalizationService.GetString("OrderStateDeliveryVersusPayment") },
    };

    public static string GetOrderStatusDescription(this OrderModel model)
    {
        // Status must be non-null. Matching ignores case, so "orderReceived" finds
        // "ORDERRECEIVED", and unlisted codes return "Unknown".
        return KnownOrderStatesDictionary.GetValueOrDefault(model.Status.ToUpper(), "Unknown");
    }
}
