/*
 * Card payment through the page's payment script (JS object mcCheckout). InitializeScript hands
 * the script a reference to this object; Pay opens the payment form with the prepared checkout.
 * The script reports back through the JSInvokable methods, each raising its event.
 */
using Microsoft.JSInterop;
using TelvoFen.Shared.JSInterop.Checkout;
using TelvoFen.Shared.Models.Checkout;

namespace SharedUI.JsInterop.Checkout;

public class JsInteropCheckout : IJsInteropCheckout, IDisposable
{
    private readonly IJSRuntime _jsRuntime;
    private DotNetObjectReference<JsInteropCheckout> _reference;

    public event EventHandler OnSuccess;
    public event EventHandler<MessageResponse> OnError;
    public event EventHandler OnLoginRequest;
    public event EventHandler OnReloadRequest;
    public event EventHandler<MessageAlert> OnShowMessage;

    public JsInteropCheckout(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public async Task InitializeScript()
    {
        _reference ??= DotNetObjectReference.Create(this);
        await _jsRuntime.InvokeVoidAsync("mcCheckout.initialize", _reference);
    }

    public async Task Pay(PrepareCheckoutResult model)
    {
        await _jsRuntime.InvokeVoidAsync("mcCheckout.pay", model);
    }

    [JSInvokable("onSuccess")]
    public void Success() => OnSuccess?.Invoke(this, EventArgs.Empty);

    [JSInvokable("onError")]
    public void Error(MessageResponse response) => OnError?.Invoke(this, response);

    [JSInvokable("onLoginRequest")]
    public void LoginRequest() => OnLoginRequest?.Invoke(this, EventArgs.Empty);

    [JSInvokable("onReloadRequest")]
    public void ReloadRequest() => OnReloadRequest?.Invoke(this, EventArgs.Empty);

    [JSInvokable("onShowMessage")]
    public void ShowMessage(MessageAlert message) => OnShowMessage?.Invoke(this, message);

    public void Dispose()
    {
        _reference?.Dispose();
    }
}
