/*
 * Checks that calls made under one timer name collapse as expected. A debounced burst runs only
 * its last action once the delay has passed, and a throttled pair runs only its first. The
 * SharedUI copy, called without a mode, behaves like debounce, and the generic async variant
 * delivers only the last value. Every test waits past the delay before asserting, because the
 * actions run later, on another thread.
 */
using TelvoFen.Components.Utils;

namespace Store.Tests.UI;

/// <summary>TimerUtils collapses calls made under one name: debounce (the last call wins, once) and throttle (the first wins).</summary>
public class TimerUtilsTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own timer name and cannot
    /// collapse into a call that another test left pending.
    /// </summary>
    private readonly string _name = "test-" + Guid.NewGuid();

    [Fact]
    public async Task Debounce_runs_only_the_last_call_of_a_burst_once_the_delay_has_passed()
    {
        var runs = new List<int>();
        for (var i = 1; i <= 3; i++)
        {
            // The copy is needed because a for loop shares one `i` across iterations: capturing
            // `i` directly would record 4 for every call.
            var call = i;
            TimerUtils.InvokeSimple(TimeSpan.FromMilliseconds(300), () => { lock (runs) runs.Add(call); }, _name, TimerUtils.ExecuteMode.Debounce);
            // A 50 ms gap keeps the whole burst, about 100 ms from first call to last, inside the
            // 300 ms delay, so each call replaces the one before.
            await Task.Delay(50);
        }

        // The last call was made only about 50 ms ago, well under the 300 ms delay, so nothing may
        // have run yet.
        Assert.Empty(runs);
        // Waiting 700 ms goes well past the 300 ms delay, leaving room for the scheduled action to
        // run.
        await Task.Delay(700);
        Assert.Equal(new[] { 3 }, runs);
    }

    [Fact]
    public async Task SharedUI_TimerUtils_Invoke_debounces_the_same_way()
    {
        var runs = new List<int>();
        SharedUI.Extensions.TimerUtils.Invoke(TimeSpan.FromMilliseconds(300), () => { lock (runs) runs.Add(1); }, _name);
        SharedUI.Extensions.TimerUtils.Invoke(TimeSpan.FromMilliseconds(300), () => { lock (runs) runs.Add(2); }, _name);

        await Task.Delay(800);
        Assert.Equal(new[] { 2 }, runs);
    }

    [Fact]
    public async Task Throttle_keeps_the_pending_first_call_and_drops_the_later_ones()
    {
        var runs = new List<int>();
        // The second call arrives while the first is still pending, so throttle drops it and only
        // 1 is recorded.
        TimerUtils.InvokeSimple(TimeSpan.FromMilliseconds(300), () => { lock (runs) runs.Add(1); }, _name, TimerUtils.ExecuteMode.Throttle);
        TimerUtils.InvokeSimple(TimeSpan.FromMilliseconds(300), () => { lock (runs) runs.Add(2); }, _name, TimerUtils.ExecuteMode.Throttle);

        await Task.Delay(800);
        Assert.Equal(new[] { 1 }, runs);
    }

    [Fact]
    public async Task A_debounced_value_write_keeps_the_last_value()
    {
        var written = new List<string>();
        foreach (var value in new[] { "a", "b", "c" })
            await TimerUtils.InvokeAsync<string>(TimeSpan.FromMilliseconds(200), v => { lock (written) written.Add(v); return Task.CompletedTask; }, _name, value);

        await Task.Delay(700);
        Assert.Equal(new[] { "c" }, written);
    }
}
