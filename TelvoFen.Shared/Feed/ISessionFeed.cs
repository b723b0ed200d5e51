namespace TelvoFen.Shared.Feed;

public interface ISessionFeed
{
    /// <summary>
    ///   Remove a session
    /// </summary>
    /// <param name="sessionId">Session identifier</param>
    void RemoveSession(string sessionId);

    /// <summary>
    /// Saves the session.
    /// </summary>
    /// <returns></returns>
    Task SaveSession();

    /// <summary>
    /// Saves the visit log.
    /// </summary>
    /// <returns></returns>
    Task SaveVisitLog();
}
