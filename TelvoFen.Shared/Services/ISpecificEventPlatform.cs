namespace TelvoFen.Shared.Services;

public interface ISpecificEventPlatform
{
    void RegisterApp();

    /// <summary>
    ///   Shares the specified link.
    /// </summary>
    /// <param name="link">The link.</param>
    void Share(string link);
}
