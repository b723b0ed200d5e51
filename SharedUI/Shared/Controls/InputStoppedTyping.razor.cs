/*
 * Text box that reports its value through ValueChanged only after the user pauses typing or leaves
 * the field. Each input event stores the text and restarts a timer of StoppedTypingTimeThreshold
 * milliseconds. When the timer elapses, or on blur, StopTyping stops it and raises ValueChanged
 * once.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Timers;

namespace SharedUI.Shared.Controls
{
    public partial class InputStoppedTyping : ComponentBase
    {
        [Parameter]
        public string Id { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string Value { get; set; }

        [Parameter]
        public string Placeholder { get; set; }

        [Parameter]
        public int StoppedTypingTimeThreshold { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        private System.Timers.Timer timer;

        protected override void OnInitialized()
        {
            // The threshold is read once here and must be positive, or the timer constructor
            // throws. With 500, the value is reported 500 ms after the last keystroke.
            timer = new System.Timers.Timer(StoppedTypingTimeThreshold);
            timer.Elapsed += (object sender, ElapsedEventArgs args) =>
            {
                // Elapsed runs on a thread-pool thread, so StopTyping is moved onto the renderer's
                // context.
                InvokeAsync(() => StopTyping());
            };
        }

        void OnInput(ChangeEventArgs args)
        {
            Value = args.Value.ToString();
            timer.Stop();
            // Stopping before starting restarts the full countdown on every keystroke.
            timer.Start();
        }

        private void StopTyping()
        {
            timer.Stop();
            ValueChanged.InvokeAsync(Value);
        }
    }
}
