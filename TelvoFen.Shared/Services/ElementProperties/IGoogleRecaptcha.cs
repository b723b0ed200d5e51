/*
 * Exposes reCAPTCHA as two settable async delegates: one yields the public key, the other checks a
 * string and yields a bool.
 */
using System;
using System.Threading.Tasks;
namespace TelvoFen.Shared.Services.ElementProperties
{
    public interface IGoogleRecaptcha
    {
        public Func<Task<string>> GetReCaptchaPublicKey { get; set; }
        public Func<string, Task<bool>> Validate { get; set; }
    }
}
