namespace TelvoFen.Shared.Services;

public interface ISecurityLogin
{
    /// <summary>
    /// Registers the auth to show sensitive data like credit card.
    /// </summary>
    /// <param name="auth">if set to <c>true</c> [authentication].</param>
    void AuthToShowCreditCard(bool auth);

    /// <summary>
    /// Determines whether [is authentication to show credit card] [the specified default time]].
    /// </summary>
    /// <returns></returns>
    Task<(bool authToShowCreditCard, DateTime lasAuthToShowCreditCard)> IsAuthToShowCreditCard();
}
