/*
 * Shows a countdown from EndDate minus ServerTime, updated once a second by a System.Timers.Timer,
 * and shows OverMessage once nothing is left. Remaining time is computed once at initialisation
 * and then reduced per tick, so later parameter changes do not reset it. The Elapsed handler runs
 * off the render thread, hence InvokeAsync for re-rendering.
 */
namespace TelvoFen.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Timers;


public class Timer : ComponentBase, IDisposable
{
    [Parameter]
    public DateTime ServerTime { get; set; }
    [Parameter]
    public string? ClassName { get; set; }
    [Parameter]
    public DateTime EndDate { get; set; }
    [Parameter]
    public string OverMessage { get; set; } = "Time is Over";
    /// <summary>
    /// Rendered as markup, so 1 day 2 h 3 min 4 s shows as 01:02:03:04 with each colon in a span.
    /// </summary>
    private string TimeLeftString =>
        $" {_timeLeft.Days:00}<span>:</span>{_timeLeft.Hours:00}<span>:</span>{_timeLeft.Minutes:00}<span>:</span>{_timeLeft.Seconds:00}";

    private bool IsOver => _timeLeft.TotalMilliseconds <= 0;
    
    private TimeSpan _timeLeft;
    private System.Timers.Timer _timer;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "timer " + ClassName);
        builder.AddContent(2, new MarkupString(IsOver ? OverMessage : TimeLeftString));
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        Init();
    }

    private void Init()
    {
        _timeLeft = EndDate - ServerTime;
        
        _timer = new System.Timers.Timer(1000);
        _timer.Enabled = true;
        _timer.AutoReset = true;
        _timer.Elapsed += (_, _) =>
        {
            OnTimerTicker();
        };
    }

    private void OnTimerTicker()
    {
        _timeLeft = _timeLeft.Subtract(TimeSpan.FromSeconds(1));

        if (IsOver)
        {
            // Stops ticking once the remaining time reaches zero or below; a countdown already
            // over at start stops on its first tick.
            _timer.Enabled = false;
        }

        InvokeAsync(StateHasChanged); 
    }

    public void Dispose()
    {
        _timer?.Dispose();
    }
}
