using SharedUI.Shared.Controls.Dialog;

namespace SharedUI.Extensions
{
    public static class DialogExtensions
    {
        public static void ShowConfirmation(
            this DialogService service,
            string title,
            string message,
            Func<Task> onAccept = null,
            Func<Task> onCancel = null,
            string okText = "Ok",
            string cancelText = "Cancel",
            bool isCancellable = true)
        {
            var options = new ConfirmationDialogOptions()
            {
                Title = title,
                SubTitle = message,
                OkText = okText,
                CancelText = cancelText
            };

            service.ShowDialog(
                options,
                isOk => (isOk.GetValueOrDefault() ? onAccept : onCancel)?.Invoke() ?? Task.CompletedTask,
                isCancellable);
        }
    }
}
