/*
 * Carries the page context for a custom modal request: business, language, current URL and action,
 * product or category, checkout completion, and user email.
 */
namespace TelvoFen.Shared.Comparers;

public class CustomModalDTO
{
    public string BusinessId { get; set; }
    public string Language { get; set; }
    public string CurrentUrlPage { get; set; }
    public string CurrentActionName { get; set; }
    public string ProductCode { get; set; }
    public string CategoryCode { get; set; }
    public bool IsCheckoutCompleted { get; set; }
    public string UserEmail { get; set; }
}
