/*
 * Shows a modal that cannot be closed, which states the date on which the current user's account
 * is scheduled for removal and offers a button to cancel it. The modal's reference is captured
 * during rendering and shown after each render. Cancelling calls the account feed. Once the feed
 * returns, the component's dispatcher shows a confirmation and logs the user out, and a full
 * reload of the site root is then scheduled with a three-second span.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using SharedUI.Extensions;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Controls.Dialog;

namespace SharedUI.Pages.Account
{
    public class ScheduledDeletionModal : ComponentBase
    {
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IInfoUser _infoUser { get; set; }
        [Inject] private ILocalizationService _localizationService { get; set; }
        [Inject] private IAccountFeed _accountFeed { get; set; }

        [CascadingParameter]
        public DialogService DialogService { get; set; }

        /// <summary>
        /// The reference capture in BuildRenderTree fills this, and it stays null until the modal
        /// has rendered, hence the null-conditional call in OnAfterRender.
        /// </summary>
        Modal? Modal { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Modal>(0);
            builder.AddComponentParameter(1, "PreventClose", true);
            builder.AddComponentParameter(2, "ModalSize", SharedUI.Shared.Controls.Modal.ModalSizes.Small);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildContent);
            builder.AddComponentReferenceCapture(4, value => Modal = (Modal)value);
            builder.CloseComponent();
        }

        private void BuildContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "min-content d-flex flex-column  p-3 gap mc-card text-center");

            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "mc-label mc-label-card-price text-center fw-700");
            builder.AddContent(4, "Tu cuenta está programada para eliminarse el día ");
            // The format uses a 12-hour clock with a designator, so 14:30 renders as 02:30
            // followed by the current culture's PM designator; ScheduledDeletion is dereferenced
            // without a null check, so the modal expects a scheduled deletion to exist.
            builder.AddContent(5, _infoUser.ScheduledDeletion.ScheduledRemovalDate.ToString("dd/MM/yyyy hh:mm tt"));
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-xs-12 text-center");
            builder.OpenElement(8, "button");
            builder.AddAttribute(9, "class", "mc-btn mc-btn-primary mc-btn-outline m-0");
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelDeletion));
            builder.AddContent(11, "Cancelar eliminación de cuenta");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
            // Runs after every render, not only the first, so each re-render asks the modal to
            // show again.
            Modal?.Show();
        }

        public void CancelDeletion()
        {
            // The callback given to RunAsync receives the feed's result but does not inspect it.
            _accountFeed.CancelScheduleDeletion()
                .RunAsync(async result =>
                {
                    // InvokeAsync moves the dialog and the logout onto the renderer's dispatcher,
                    // because the callback may run on another thread.
                    await InvokeAsync(() =>
                    {
                        DialogService?.ShowConfirmation("Eliminación de cuenta", "Se ha cancelado la eliminación de tu cuenta.", null, null, _localizationService.GetString("Ok"), string.Empty, true);
                        _accountFeed.LogoutUser();
                    });
                    // The reload goes through TimerUtils.Invoke with a three-second span and is
                    // dispatched again through InvokeAsync; a true forceLoad and a true replace do
                    // a full page load and replace the current history entry.
                    TimerUtils.Invoke(TimeSpan.FromSeconds(3), async () =>
                    {
                        await InvokeAsync(() => _navigationManager.NavigateTo("/", true, true));
                    });
                });
        }
    }
}
