namespace TelvoFen.Shared.Services;

public interface IGoogleReCaptchaJSInterop
{
    /// <summary>
    /// Async gets the reCAPTCHA public key
    /// </summary>
    /// <returns></returns>
    Task<string> GetReCaptchaPublicKey();

    Task<bool> Validate(string response);
}
