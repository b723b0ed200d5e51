/*
 * Connects the reCAPTCHA components to the browser script object mcGoogleRecaptcha for init,
 * getResponse and reset, and to the injected IGoogleRecaptcha delegates for the site key and
 * server validation. A missing service or key delegate yields an empty key.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TelvoFen.Components.Base;
using TelvoFen.Components.ElementProperties;

namespace TelvoFen.Components.Shared.Controls;

public class GoogleReCaptchaBaseComponent : BaseComponent
{
    [Inject]
    public IJSRuntime? JSRuntime { get; set; }
    [Inject]
    public IGoogleRecaptcha? GoogleRecaptcha { get; set; }
    
    protected async Task<string> GetReCaptchaPublicKey()
    {
        if(GoogleRecaptcha?.GetReCaptchaPublicKey == null)
            return string.Empty; 
        return await GoogleRecaptcha?.GetReCaptchaPublicKey?.Invoke() ?? string.Empty;
    }
    
    public async Task Init()
    {
        await JSRuntime!.InvokeVoidAsync("mcGoogleRecaptcha.init");
    }
    
    protected async Task<string> GetResponse()
    {
        return await JSRuntime!.InvokeAsync<string>("mcGoogleRecaptcha.getResponse");
    }

    protected async Task Reset()
    {
        await JSRuntime!.InvokeVoidAsync("mcGoogleRecaptcha.reset");
    }

    protected async Task<bool> ValidateRecaptcha()
    {
        if (GoogleRecaptcha != null)
        {
            // The token is fetched from the script only when the Validate delegate exists, because
            // the null-conditional call skips its argument; otherwise the result is false.
            return await (GoogleRecaptcha?.Validate?.Invoke(await GetResponse()) ?? Task.FromResult(false));
        }
        
        return false;
    }
    
}
