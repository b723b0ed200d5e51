/*
 * Lets any component signal an address change: DispatcherOnAddress raises OnAddress to every
 * subscriber.
 */
using TelvoFen.Shared.Services;

namespace SharedUI.Events
{
    public class AddressEvents : IAddressEvents
    {
        public event EventHandler OnAddress;
        public void DispatcherOnAddress()
        {
            OnAddress?.Invoke(this, EventArgs.Empty);
        }
    }
}
