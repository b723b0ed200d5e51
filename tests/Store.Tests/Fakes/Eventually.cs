namespace Store.Tests.Fakes;

/// <summary>Waits for work the project's code starts in the background (RunAsync, TaskExecutor).</summary>
public static class Eventually
{
    public static async Task True(Func<bool> condition, int timeoutMs = 5000)
    {
        var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (!condition() && DateTime.UtcNow < until)
        {
            await Task.Delay(10);
        }
    }
}
