/*
 * Exposes reCAPTCHA public-key lookup and response validation as delegates. By default, both
 * forward to the JavaScript interop.
 */
using TelvoFen.Components.ElementProperties;
using TelvoFen.Shared.Services;
using System;
using System.Threading.Tasks;

namespace SharedUI.Services;
public class GoogleRecaptcha : IGoogleRecaptcha
{
    private readonly IGoogleReCaptchaJSInterop _jsGoogleReCaptcha;
    public Func<Task<string>> GetReCaptchaPublicKey { get; set; }
    public Func<string, Task<bool>> Validate { get; set; }

    public GoogleRecaptcha(IGoogleReCaptchaJSInterop jsGoogleReCaptcha)
    {
        _jsGoogleReCaptcha = jsGoogleReCaptcha;
        // Both delegates are public and settable, so callers may replace either one. The
        // constructor only installs the interop-backed defaults.
        GetReCaptchaPublicKey = OnGetReCaptchaPublicKey;
        Validate = OnValidate;
    }

    private Task<bool> OnValidate(string response)
    {
        return _jsGoogleReCaptcha.Validate(response);

    }
    private async Task<string> OnGetReCaptchaPublicKey()
    {
        return await _jsGoogleReCaptcha.GetReCaptchaPublicKey();
    }
}
