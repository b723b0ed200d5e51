/*
 * Drives CacheStrategyService.RetrieveFromCacheOrFetch with a counting fetch. Each fetch answers
 * "answer N", where N is the number of fetches so far, so the returned text shows whether a value
 * came from the cache or from a new call. The tests cover reuse within the duration, expiry,
 * NoCache, and failed answers.
 */
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync.Model;

namespace Store.Tests.Shared;

public class CacheStrategyServiceTests
{
    private readonly CacheStrategyService _cache = new();
    private int _calls;

    /// <summary>
    /// Every call uses the same key, so all calls in a test share one cache entry. The fetch
    /// returns the value together with its success flag.
    /// </summary>
    private async Task<object> Fetch(CacheStrategy strategy, TimeSpan? duration = null, bool success = true) =>
        await _cache.RetrieveFromCacheOrFetch("api/Business/CurrentTime", default, strategy, duration, async _ =>
        {
            _calls++;
            return ($"answer {_calls}", success);
        });

    [Theory]
    [InlineData(60_000)]
    [InlineData(null)] // no duration: kept for good
    public async Task An_answer_is_reused_while_it_is_younger_than_the_duration(int? durationMs)
    {
        var duration = durationMs.HasValue ? TimeSpan.FromMilliseconds(durationMs.Value) : (TimeSpan?)null;

        await Fetch(CacheStrategy.TimeBasedCache, duration);
        var second = await Fetch(CacheStrategy.TimeBasedCache, duration);

        Assert.Equal("answer 1", second);
        Assert.Equal(1, _calls);
    }

    [Fact]
    public async Task An_answer_older_than_the_duration_is_fetched_again()
    {
        await Fetch(CacheStrategy.TimeBasedCache, TimeSpan.FromMilliseconds(50));
        // 120 ms is more than twice the 50 ms duration, so the entry has expired and the next call
        // is fetch 2.
        await Task.Delay(120);

        Assert.Equal("answer 2", await Fetch(CacheStrategy.TimeBasedCache, TimeSpan.FromMilliseconds(50)));
    }

    [Fact]
    public async Task NoCache_calls_the_fallback_every_time()
    {
        await Fetch(CacheStrategy.NoCache);

        Assert.Equal("answer 2", await Fetch(CacheStrategy.NoCache));
    }

    [Fact]
    public async Task A_failed_answer_is_returned_but_not_kept()
    {
        // The failed first answer is returned but not kept. The second call fetches again, and its
        // successful answer is what the third call reuses.
        Assert.Equal("answer 1", await Fetch(CacheStrategy.TimeBasedCache, TimeSpan.FromMinutes(1), success: false));

        Assert.Equal("answer 2", await Fetch(CacheStrategy.TimeBasedCache, TimeSpan.FromMinutes(1)));
        Assert.Equal("answer 2", await Fetch(CacheStrategy.TimeBasedCache, TimeSpan.FromMinutes(1)));
    }
}
