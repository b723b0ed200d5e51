/*
 * Hosts one dialog at a time inside a container whose data-open attribute and contents follow
 * private state. ShowDialog, ShowLoading and Login each store a render fragment in _dialog, set
 * whether a backdrop click may dismiss it, mark the dialog open and re-render; Close clears all of
 * that. ShowDialog also records _onClose, which a backdrop click uses to report a default result.
 * The confirmation's own callback closes the dialog before forwarding the result the user chose.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace SharedUI.Shared.Controls.Dialog
{
    public class DialogService : ComponentBase
    {
        private RenderFragment? _dialog;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "dialog-container");
            // Writes "true" or "false" in lower case, so styles can key on data-open.
            __builder.AddAttribute(2, "data-open", IsDialogOpen.ToString().ToLower());
            {
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "class", "dialog-backdrop");
                // The EventCallback is bound to this component, so Blazor re-renders it after
                // OnBackdropClick finishes, even though that method never calls StateHasChanged.
                __builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnBackdropClick));
                __builder.CloseElement();
                // When no fragment is stored, only the backdrop is rendered.
                if (_dialog is not null)
                {
                    __builder.AddContent(6, _dialog);
                }
            }
            __builder.CloseElement();
        }

        private bool IsDialogOpen { get; set; }
        private bool IsCancellable { get; set; }

        /// <summary>
        /// Starts as a no-op so that a backdrop click before any ShowDialog call reports nothing.
        /// </summary>
        private Func<Task> _onClose = () => Task.CompletedTask;

        private async Task OnBackdropClick()
        {
            // ShowLoading and Login set this to false, so only Close can hide those dialogs.
            if (IsCancellable is false)
                return;

            IsDialogOpen = false;
            _dialog = _ => { };
            await _onClose();
        }

        public void ShowDialog(
            ConfirmationDialogOptions parameter,
            Func<bool?, Task> onClose,
            bool isCancellable = true,
            bool? defaultResult = null)
        {
            IsCancellable = isCancellable;

            // The default result is captured now; with defaultResult left null, a backdrop
            // dismissal calls onClose(null).
            _onClose = () => onClose(defaultResult);

            _dialog = Render(parameter, result =>
            {
                // Closing before the caller's handler runs means a handler that opens another
                // dialog is not wiped out by this close.
                Close();
                StateHasChanged();
                return onClose(result);
            });

            IsDialogOpen = true;
            StateHasChanged();
        }

        public void ShowLoading()
        {
            _dialog = RenderLoading();
            IsCancellable = false;
            IsDialogOpen = true;
            StateHasChanged();
        }

        public void Close()
        {
            // Restores the cancellable default so the next dialog does not inherit a locked state.
            IsCancellable = true;
            IsDialogOpen = false;
            _dialog = null;
            StateHasChanged();
        }

        public void Login(Action<bool> login)
        {
            _dialog = RenderLogin(login);
            IsCancellable = false;
            IsDialogOpen = true;
            StateHasChanged();
        }

        public RenderFragment Render(
            ConfirmationDialogOptions parameter,
            Func<bool, Task> closeDialog) =>
            __builder2 =>
            {
                __builder2.OpenComponent<ConfirmationDialog>(7);
                __builder2.AddComponentParameter(8, "Parameter", (object)parameter);
                __builder2.AddComponentParameter(9, "OnCloseAsync", (object)closeDialog);
                __builder2.CloseComponent();
            };

        public RenderFragment RenderLoading() =>
            __builder2 =>
            {
                __builder2.OpenComponent<LoadingDialog>(10);
                __builder2.CloseComponent();
            };

        public RenderFragment RenderLogin(Action<bool> login) =>
            __builder2 =>
            {
                __builder2.OpenComponent<LoginDialog>(11);
                // Wrapping the Action in an EventCallback owned by this service makes the service
                // re-render after the login dialog invokes it.
                __builder2.AddComponentParameter(12, "OnLogin", (object)EventCallback.Factory.Create<bool>(this, login));
                __builder2.CloseComponent();
            };
    }
}
