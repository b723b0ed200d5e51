using TelvoFen.Shared.DTO.User;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Shared.Services;

/// <summary>
///   Subscribe to the mail list
/// </summary>
public interface ISubscriptionFormModel
{
    IBusinessSettings BusinessSettings { get; }
    MailListDTO MailList { get; set; }

    /// <summary>
    /// Sets the mail subscription.
    /// </summary>
    /// <returns></returns>
    Task<bool> SetMailSubscription();

    /// <summary>
    /// Subscribes the specified email.
    /// </summary>
    /// <param name="email">The email.</param>
    /// <param name="userName">Name of the user.</param>
    /// <returns></returns>
    Task<bool> Subscribe(string email, string userName);
}
