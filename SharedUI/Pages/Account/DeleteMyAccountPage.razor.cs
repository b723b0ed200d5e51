/*
 * Renders an authorized confirmation page for scheduling removal of the signed-in user's account.
 * The markup is built by hand: a warning label and two buttons inside MainContent. One button
 * returns to the account page and the other runs DeleteAccount. DeleteAccount asks the account
 * feed to schedule deletion and, once that reports back, shows a confirmation through the cascaded
 * DialogService and logs the user out. It then reloads the site root three seconds later.
 */
namespace SharedUI.Pages.Account
{
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using TelvoFen.Components.Services;
    using TelvoFen.Shared.DTO;
    using TelvoFen.Shared.Extensions;
    using TelvoFen.Shared.Feed;
    using SharedUI.Extensions;
    using SharedUI.Shared.Controls;
    using SharedUI.Shared.Controls.Dialog;
    using System;

    [Authorize]
    [Route("/DeleteMyAccount")]
    public class DeleteMyAccountPage : ComponentBase
    {
        #region Fields

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private ILocalizationService _localizationService { get; set; }

        [Inject]
        private IAccountFeed _accountFeed { get; set; }

        #endregion

        #region Parameters

        [CascadingParameter]
        public DialogService DialogService { get; set; }

        #endregion

        #region Properties

        private bool HasReferralProgram { get; set; }

        #endregion

        #region life cycle

        protected override void OnInitialized()
        {            
            base.OnInitialized();
        }

        #endregion

        #region rendering

        /// <summary>
        /// Sequence numbers 0 to 16 are fixed per source position so the renderer's diff can match
        /// frames between renders; keep them unique and unchanged when editing the markup.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MainContent>(0);
            builder.AddComponentParameter(1, "ClassRow", "align-item-center");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(3, "section");
                content.AddAttribute(4, "class", "min-content d-flex flex-column  p-3 gap mc-card");
                content.AddMarkupContent(5, "<label class=\"mc-label mc-label-card-price\">Está a punto de eliminar permanentemente su cuenta, si está listo para eliminarla, haga clic en Eliminar mi cuenta</label>\r\n\r\n        ");

                content.OpenElement(6, "div");
                content.AddAttribute(7, "class", "col-xs-12 text-center");

                content.OpenElement(8, "button");
                content.AddAttribute(9, "class", "mc-btn mc-btn-primary mc-btn-outline m-0");
                // Passing this as the receiver makes the component re-render after the handler
                // runs.
                content.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReturnToAccount));
                content.AddContent(11, "Cancelar");
                content.CloseElement();

                content.AddMarkupContent(12, "\r\n            ");

                content.OpenElement(13, "button");
                content.AddAttribute(14, "class", "mc-btn mc-btn-primary m-0");
                content.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteAccount));
                content.AddContent(16, "Continuar");
                content.CloseElement();

                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        #endregion

        #region methods        

        public void DeleteAccount()
        {
            // The callback runs after the scheduling call completes, possibly off the renderer's
            // synchronization context, so all UI work below is wrapped in InvokeAsync.
            _accountFeed.ScheduleDeletion().RunAsync(async result =>
            {
                await InvokeAsync(() =>
                {
                    // When no DialogService is cascaded, the dialog is skipped but the logout on
                    // the following step still happens.
                    DialogService?.ShowConfirmation("Eliminación de cuenta",
                            "Tu cuenta está programada para eliminarse de forma permanente en 30 días.",
                            null, null,
                            _localizationService.GetString("Ok"),
                            string.Empty, true);
                    _accountFeed.LogoutUser();
                });
                // The dialog stays on screen for three seconds before the navigation below
                // replaces the page.
                TimerUtils.Invoke(TimeSpan.FromSeconds(3), async () => {
                    await InvokeAsync(() =>
                    {
                        // forceLoad true reloads the app from the server instead of routing
                        // client-side, and replace true swaps the current history entry so Back
                        // does not return to this page.
                        _navigationManager.NavigateTo("/", true, true);
                    });
                });              
            });
        }

        public void ReturnToAccount()
        {
            // Plain client-side navigation without a reload; no deletion has been requested when
            // this runs.
            _navigationManager.NavigateTo("/Account");
        }


        #endregion
    }
}
