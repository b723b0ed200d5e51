/*
 * Bridges reCAPTCHA to the backend API: one call fetches the site's public key, the other posts a
 * user's response token for server-side validation.
 */
using System;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Services;

namespace SharedUI.Utils;

public class GoogleReCaptchaJSInterop : IGoogleReCaptchaJSInterop
{
    public IJSRuntime JSRuntime { get; }
    public IServiceRequest ServiceClient { get; }

    public GoogleReCaptchaJSInterop(IServiceRequest serviceClient, IJSRuntime jSRuntime)
    {
        JSRuntime = jSRuntime;
        ServiceClient = serviceClient;
    }

    public async Task<string> GetReCaptchaPublicKey()
    {
        return await ServiceClient.GetStringAsync("api/GoogleReCaptcha/ReCaptchaPublicKey");
    }

    public async Task<bool> Validate(string response)
    {
        try
        {
            var content = new { Response = response };
            // The token is sent as a JSON object with a single Response property.
            var result = await ServiceClient.PostAsJsonAsync<HttpResult>("api/GoogleReCaptcha/Validate", content);
            // A null result or a Success other than true both count as failure.
            return result?.Success == true;
        }
        catch (Exception ex)
        {
            // Any exception is logged to the console and treated as a failed validation rather
            // than rethrown.
            Console.WriteLine("Validate Google reCaptcha " + ex.Message);
            return false;
        }
    }
}
