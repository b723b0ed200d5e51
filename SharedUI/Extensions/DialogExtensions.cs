/*
 * Wraps DialogService.ShowDialog in one confirmation call. It folds many alias parameters into a
 * title, message, two button texts and an overlay flag, then routes the dialog result to one of
 * two callbacks.
 */
using SharedUI.Shared.Controls.Dialog;

namespace SharedUI.Extensions
{
    public static class DialogExtensions
    {
        /// <summary>
        /// Callers name the same settings in several ways; the names after isCancellable are those
        /// other names. Every accept-button name sets okText, every cancel-button name sets
        /// cancelText, SubmitAction is onConfirm and cancelOnOverlayClick is isCancellable.
        /// forceCancel leaves only the cancel button; controlButtonsDisplay false leaves no button.
        /// </summary>
        public static void ShowConfirmation(
            this DialogService service,
            string title,
            string message,
            Func<Task> onConfirm = null,
            Func<Task> onCancel = null,
            string okText = "Ok",
            string cancelText = "Cancel",
            bool isCancellable = true,
            Func<Task> SubmitAction = null,
            string SubmitButtonText = null,
            string confirmText = null,
            string acceptMessage = null,
            string acceptText = null,
            string primaryText = null,
            string PrimaryText = null,
            string accept = null,
            string acceptButtonContent = null,
            string CancelButtonText = null,
            string CancelText = null,
            string btnCancel = null,
            string buttonNoText = null,
            bool? cancelOnOverlayClick = null,
            bool forceCancel = false,
            bool controlButtonsDisplay = true)
        {
            // When both are given, onConfirm wins over SubmitAction.
            var onAccept = onConfirm ?? SubmitAction;
            // The first non-null alias in this order wins. For example, confirmText "Yes" with
            // acceptText "Go" gives "Yes". An empty string is non-null, so it also wins.
            okText = SubmitButtonText ?? confirmText ?? acceptMessage ?? acceptText ?? primaryText ?? PrimaryText ?? accept ?? acceptButtonContent ?? okText;
            cancelText = CancelButtonText ?? CancelText ?? btnCancel ?? buttonNoText ?? cancelText;
            isCancellable = cancelOnOverlayClick ?? isCancellable;

            // This runs after alias resolution, so it overrides any accept alias.
            if (forceCancel)
            {
                okText = string.Empty;
            }

            // This runs last and overrides forceCancel and every alias.
            if (!controlButtonsDisplay)
            {
                okText = string.Empty;
                cancelText = string.Empty;
            }

            var options = new ConfirmationDialogOptions()
            {
                Title = title,
                SubTitle = message,
                OkText = okText,
                CancelText = cancelText
            };

            // A null result counts as false and runs onCancel. When the chosen callback is null, a
            // completed task is returned instead of null.
            service.ShowDialog(
                options,
                isOk => (isOk.GetValueOrDefault() ? onAccept : onCancel)?.Invoke() ?? Task.CompletedTask,
                isCancellable);
        }
    }
}
