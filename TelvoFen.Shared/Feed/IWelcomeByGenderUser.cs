namespace TelvoFen.Shared.Feed;

public interface IWelcomeByGenderUser
{
    /// <summary>
    /// Gets the welcome description of the user by gender.
    /// </summary>
    /// <returns></returns>
    string GetWelcomeByGenderUser();
}
