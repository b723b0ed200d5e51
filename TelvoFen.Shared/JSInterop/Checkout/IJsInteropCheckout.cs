using TelvoFen.Shared.Models.Checkout;

namespace TelvoFen.Shared.JSInterop.Checkout;

public interface IJsInteropCheckout
{
    /// <summary>
    /// Event when the payment is success
    /// </summary>
    event EventHandler OnSuccess;

    /// <summary>
    /// Event when the payment is error
    /// </summary>
    event EventHandler<MessageResponse> OnError;

    /// <summary>
    /// Event when is not connected
    /// </summary>
    event EventHandler OnLoginRequest;

    /// <summary>
    /// Event when need to reload the flow
    /// </summary>
    event EventHandler OnReloadRequest;

    /// <summary>
    /// Event when need to show a message
    /// </summary>
    event EventHandler<MessageAlert> OnShowMessage;

    /// <summary>
    /// Initialize script library
    /// </summary>
    /// <returns></returns>
    Task InitializeScript();

    /// <summary>
    /// Open a iFarme payment
    /// </summary>
    /// <param name="model">Model to do the flow</param>
    /// <returns></returns>
    Task Pay(PrepareCheckoutResult model);
}
