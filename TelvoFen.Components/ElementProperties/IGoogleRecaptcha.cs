/*
 * Delegate slots the implementer assigns; invoking either one while it is still null throws
 * NullReferenceException.
 */
using System;
using System.Threading.Tasks;


namespace TelvoFen.Components.ElementProperties
{
    public interface IGoogleRecaptcha
    {
        Func<Task<string>> GetReCaptchaPublicKey { get; set; }
        Func<string, Task<bool>> Validate { get; set; }
    }

}
