namespace TelvoFen.Shared.Services.Sync.Model
{
    public enum CacheStrategy
    {
        NoCache = 0,
        TimeBasedCache = 1
    }
}
