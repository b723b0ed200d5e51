/*
 * The dialog DialogService.ShowDialog opens: title, message and up to two buttons. A button whose
 * text is empty is left out. Ok answers true, Cancel answers false.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace SharedUI.Shared.Controls.Dialog
{
    /// <summary>
    /// The markup is built by hand with RenderTreeBuilder. Each element uses a fixed
    /// sequence-number constant, so the diff can match parts across renders even when a conditional
    /// block is skipped.
    /// </summary>
    public class ConfirmationDialog : ComponentBase
    {
        [Parameter]
        public ConfirmationDialogOptions Parameter { get; set; }

        /// <summary>
        /// Receives the answer. When it is unset, a click completes at once and no answer is
        /// reported.
        /// </summary>
        [Parameter]
        public Func<bool, Task> OnCloseAsync { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "confirmation-dialog mc-card p-4 text-center");
            {
                // Parameter may be null. Every check goes through Parameter?., so a null Parameter
                // renders only the card and an empty button row.
                if (!string.IsNullOrEmpty(Parameter?.Title))
                {
                    __builder.OpenElement(2, "h3");
                    __builder.AddAttribute(3, "class", "main-color");
                    __builder.OpenElement(4, "strong");
                    __builder.AddContent(5, Parameter.Title);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                if (!string.IsNullOrEmpty(Parameter?.SubTitle))
                {
                    __builder.OpenElement(6, "p");
                    __builder.AddContent(7, Parameter.SubTitle);
                    __builder.CloseElement();
                }

                // The button row is always emitted, even when both button texts are empty and it
                // holds no buttons.
                __builder.OpenElement(8, "div");
                __builder.AddAttribute(9, "class", "flex-row gap-1 justify-content-center");
                {
                    if (!string.IsNullOrEmpty(Parameter?.CancelText))
                    {
                        // Cancel is written before Ok, so it comes first in the row.
                        __builder.OpenElement(10, "button");
                        __builder.AddAttribute(11, "class", "mc-btn mc-btn-primary mc-btn-outline");
                        __builder.AddAttribute(12, "type", "button");
                        __builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Close(false)));
                        __builder.AddContent(14, Parameter.CancelText);
                        __builder.CloseElement();
                    }

                    if (!string.IsNullOrEmpty(Parameter?.OkText))
                    {
                        __builder.OpenElement(15, "button");
                        __builder.AddAttribute(16, "class", "mc-btn mc-btn-primary");
                        __builder.AddAttribute(17, "type", "button");
                        __builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Close(true)));
                        __builder.AddContent(19, Parameter.OkText);
                        __builder.CloseElement();
                    }
                }
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }

        private Task Close(bool result)
        {
            // Hands the result to the callback and returns its task, so the click handler awaits
            // it. With no callback, a completed task is returned.
            return OnCloseAsync?.Invoke(result) ?? Task.CompletedTask;
        }
    }
}
