/*
 * Implements ICheckoutService with only an empty parameterless constructor, so instances hold no
 * state and do no checkout work themselves.
 */
using TelvoFen.Components.Models.Component;
using TelvoFen.Components.Services;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Checkout;

namespace SharedUI.Services.Checkout
{
    public class CheckoutService : ICheckoutService
    {
        public CheckoutService()
        {
                
        }
    }
}
