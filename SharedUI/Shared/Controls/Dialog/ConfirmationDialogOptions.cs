/*
 * Texts for ConfirmationDialog; a null or empty one hides its part.
 */
namespace SharedUI.Shared.Controls.Dialog
{
    public class ConfirmationDialogOptions
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
    }
}
