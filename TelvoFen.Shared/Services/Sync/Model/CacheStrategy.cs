namespace TelvoFen.Shared.Services.Sync.Model
{
    public enum CacheStrategy
    {
        NoCache = 0,
        TimeBasedCache = 1,

        // Names callers use for the same meanings.
        CancelPreviousAndGet = NoCache,
        DatabaseFirst = NoCache,
        GLOBAL = TimeBasedCache,
        Memory = TimeBasedCache
    }
}
