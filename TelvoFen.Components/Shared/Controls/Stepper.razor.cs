/*
 * Renders a quantity stepper: a minus button, a read-only number input and a plus button, with an
 * optional trash button in front. Plus and minus move Quantity by one Step, clamped to Min and
 * Max. The new value is reported through QuantityChanged, which allows two-way binding, and then
 * IncreaseClick or DecreaseClick is raised. The trash button only raises TrashClick and leaves
 * Quantity alone.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Shared.Icons;
using System;

namespace TelvoFen.Components.Shared.Controls
{
    public class Stepper : ComponentBase
    {
        [Parameter] public decimal Step { get; set; } = 1;
        [Parameter] public decimal Quantity { get; set; }
        /// <summary>
        /// Defaults to 0. Left at that alongside Min 0, every click sets the quantity to 0, so
        /// callers need to set it.
        /// </summary>
        [Parameter] public decimal Max { get; set; }
        [Parameter] public decimal Min { get; set; }
        [Parameter] public bool Trash { get; set; }
        [Parameter] public EventCallback<decimal> QuantityChanged { get; set; }
        [Parameter] public EventCallback DecreaseClick { get; set; }
        [Parameter] public EventCallback IncreaseClick { get; set; }
        [Parameter] public EventCallback TrashClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mc-stepper-container d-flex align-items-center gap-2");
            if (Trash)
            {
                builder.OpenElement(2, "button");
                builder.AddAttribute(3, "class", "trash");
                builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnTrask));
                builder.OpenComponent<PhosphorIcon>(5);
                builder.AddComponentParameter(6, "IconName", PhosphorIconNames.Trash);
                builder.AddComponentParameter(7, "Weight", IconWeight.Bold);
                builder.AddComponentParameter(8, "HtmlElement", "Button");
                builder.AddComponentParameter(9, "CssClass", "trash ph-lg");
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "mc-stepper");

            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "type", "button");
            builder.AddAttribute(14, "title", "Down");
            builder.AddAttribute(15, "class", "sub");
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDecrease));
            builder.OpenComponent<PhosphorIcon>(17);
            builder.AddComponentParameter(18, "IconName", PhosphorIconNames.Minus);
            builder.AddComponentParameter(19, "Weight", IconWeight.Bold);
            builder.AddComponentParameter(20, "CssClass", "fs-6");
            builder.CloseComponent();
            builder.CloseElement();

            // Literal whitespace between the buttons and the input, which affects their inline
            // spacing.
            builder.AddMarkupContent(21, "\r\n\r\n        ");

            builder.OpenElement(22, "input");
            builder.AddAttribute(23, "type", "number");
            builder.AddAttribute(24, "min", Min);
            builder.AddAttribute(25, "name", "quantity");
            builder.AddAttribute(26, "class", "input-step");
            // Up to two decimals without trailing zeros: 2.50 shows as 2.5 and 3.00 as 3.
            builder.AddAttribute(27, "value", Quantity.ToString("0.##"));
            builder.AddAttribute(28, "step", Step);
            // Read-only, so the buttons are the only way this control changes the value.
            builder.AddAttribute(29, "readonly");
            builder.CloseElement();

            builder.AddMarkupContent(30, "\r\n\r\n        ");

            builder.OpenElement(31, "button");
            builder.AddAttribute(32, "type", "button");
            builder.AddAttribute(33, "title", "Up");
            builder.AddAttribute(34, "class", "add");
            builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnIncrease));
            builder.OpenComponent<PhosphorIcon>(36);
            builder.AddComponentParameter(37, "IconName", PhosphorIconNames.Plus);
            builder.AddComponentParameter(38, "Weight", IconWeight.Bold);
            builder.AddComponentParameter(39, "CssClass", "fs-6");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }
        private void OnIncrease()
        {
            Change(1.00m);
            // Raised even when clamping left Quantity unchanged.
            IncreaseClick.InvokeAsync();
        }

        private void OnDecrease()
        {
            Change(-1.00m);
            DecreaseClick.InvokeAsync();
        }

        private void OnTrask()
        {
            TrashClick.InvokeAsync();
        }

        /// <summary>
        /// Example: with Step 0.5, Quantity 1.5 and Max 2, plus gives min(2, 2.0) = 2, and a second
        /// plus stays at 2. With Min 0 and Quantity 0.25, minus gives max(0, -0.25) = 0.
        /// </summary>
        private void Change(decimal i)
        {
            // The parameter is overwritten locally so the input shows the new value right away; a
            // later render of the parent passes its own value back in.
            Quantity = Math.Max(Min, Math.Min(Max, Quantity + (Step * i)));            
            QuantityChanged.InvokeAsync(Quantity);
        }
    }
}
