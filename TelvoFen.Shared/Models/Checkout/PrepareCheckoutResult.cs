/*
 * Result of preparing a checkout: a token, success and completion flags, a view reload flag, order
 * summary panel text, errors and the payment data.
 */
using System.Collections.Generic;

namespace TelvoFen.Shared.Models.Checkout
{
    public class PrepareCheckoutResult
    {
        public PrepareCheckoutResult()
        {

        }
        /// <summary>
        /// The parameterless constructor leaves Errors null; this one starts it with the single
        /// given message and leaves Success false.
        /// </summary>
        public PrepareCheckoutResult(string error)
        {
            Errors = new List<string>() { error };
        }
        public string Token { get; set; }
        public bool Success { get; set; }
        public bool OrderCompleted { get; set; }
        public bool ReloadView { get; set; }
        public string OrderSummaryPanel { get; set; }
        public List<string> Errors { get; set; }
        public CheckoutModel PaymentData { get; set; }
    }
}
