/*
 * Renders a side menu that slides in from the left. Touch drags move it between fully closed at
 * ClosePosition (-300px) and fully open at 0, and the position is written to the --left-position
 * CSS variable. While the menu is not fully closed, a dimming overlay is shown; its opacity grows
 * as the menu opens, and clicking it closes the menu. When a drag ends or Toggle runs, OnChange
 * reports true if the menu is fully open and false otherwise.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;

namespace TelvoFen.Components.Shared.Controls
{
    public class SideBar: ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public EventCallback<bool> OnChange { get; set; }

        private bool IsMenuOpen { get; set; }

        private bool ShowOverlapping { get; set; }

        private double OverlappingOpacity { get; set; }
        private int CurrentPosition { get; set; }
        private int LeftPosition { get; set; }


        /// <summary>
        /// LeftPosition stays between this negative value and 0, which is why several computations
        /// take its absolute value.
        /// </summary>
        private int ClosePosition { get; set; } = -300;

        private double touchStartX = 0;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "aside");
            builder.AddAttribute(1, "class", "lateral-menu " + Class);
            builder.AddAttribute(2, "ontouchstart", EventCallback.Factory.Create<TouchEventArgs>(this, HandleTouchStart));
            builder.AddAttribute(3, "ontouchmove", EventCallback.Factory.Create<TouchEventArgs>(this, HandleTouchMove));
            builder.AddAttribute(4, "ontouchend", EventCallback.Factory.Create<TouchEventArgs>(this, HandleTouchEnd));
            builder.AddAttribute(5, "style", $"--left-position:{LeftPosition}px");
            if (ShowOverlapping)
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "overlapping-side");
                builder.AddAttribute(8, "style", $"--overlapping-opacity:{OverlappingOpacity}");
                builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.CloseElement();
            }
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "body-menu");
            builder.AddContent(12, ChildContent);
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            LeftPosition = ClosePosition;
            CurrentPosition = ClosePosition;
        }

        private void HandleTouchStart(TouchEventArgs e)
        {
            // Remembers where the menu stood when the finger went down, so moves apply relative to
            // it.
            CurrentPosition = LeftPosition;
            touchStartX = e.Touches[0].ClientX;
            SetOverlapping();
        }

        private void HandleTouchEnd(TouchEventArgs e)
        {
            // Snaps to the nearer end: the threshold is -150, so -200 closes and -100 opens.
            LeftPosition = LeftPosition < ClosePosition / 2 ? ClosePosition : 0;
            SetOverlapping();
            SetOpacity();
            OnChange.InvokeAsync(LeftPosition == 0);
        }

        private void HandleTouchMove(TouchEventArgs e)
        {
            // Example: starting closed at -300 with the touch at x 10, a finger now at x 110 gives
            // -300 - (10 - 110) = -200; results are clamped to [-300, 0].
            LeftPosition = Math.Max(ClosePosition, Math.Min(0, CurrentPosition - (int)(touchStartX - e.Touches[0].ClientX)));
            SetOverlapping();
            SetOpacity();
        }

        private void SetOpacity()
        {
            // Linear from 0 when closed to 0.6 when fully open; at -150 it is 0.3.
            OverlappingOpacity = (1 - (((double)Math.Abs(LeftPosition)) / Math.Abs(ClosePosition))) * 0.6;
        }
        private void SetOverlapping()
        {
            ShowOverlapping = LeftPosition > ClosePosition;
        }

        public void Close()
        {
            Toggle(false);
        }

        public void Open()
        {
            Toggle(true);
        }

        public void Toggle(bool toggle)
        {
            LeftPosition = toggle ? 0 : ClosePosition;
            SetOverlapping();
            SetOpacity();
            // Goes through InvokeAsync because Open, Close or Toggle may be called from outside
            // this component's own event handlers, which re-render on their own.
            InvokeAsync(StateHasChanged);
            OnChange.InvokeAsync(LeftPosition == 0);
        }
    }
}
