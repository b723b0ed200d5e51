namespace TelvoFen.Shared.Services;

public interface IAddressEvents
{
    /// <summary>
    ///   Event raised when the address is dispatched
    /// </summary>
    event EventHandler OnAddress;

    /// <summary>
    /// Dispatchers the on address.
    /// </summary>
    void DispatcherOnAddress();
}
