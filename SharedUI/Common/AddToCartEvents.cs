/*
 * Debounces order-header refreshes and relays hide-all requests. UpdateOrderHeader restarts a
 * one-shot 1.5-second timer, so a burst of calls ends in a single cart header fetch 1.5 seconds
 * after the last call. HideAll raises OnHideAll with the name of the one to spare.
 */
using TelvoFen.Shared.Services;
using System.Timers;

namespace SharedUI.Common
{
    public class AddToCartEvents : IAddToCartEvents
    {
        public event EventHandler<string> OnHideAll;
        private ICart _cart;

        private System.Timers.Timer? UpdateOrder { get; set; }

        public AddToCartEvents(ICart cart)
        {
            UpdateOrder = new System.Timers.Timer(TimeSpan.FromSeconds(1.5).TotalMilliseconds);
            UpdateOrder.AutoReset = false;
            UpdateOrder.Elapsed += UpdateOrder_Elapsed;
            _cart = cart;
        }

        public void HideAll(string except)
        {
            OnHideAll?.Invoke(this, except);
        }

        public void UpdateOrderHeader()
        {
            UpdateOrder.Stop();
            UpdateOrder.Start();
        }

        public void UpdateOrder_Elapsed(object sender, EventArgs e)
        {
            _cart.GetOrderHeader();
        }
    }
}
