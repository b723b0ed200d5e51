namespace SharedUI.Models
{
    /// <summary>
    /// Payload of the push message that tells an order's new status.
    /// </summary>
    public class StatusChangeNotificatioModel
    {
        public string StatusCode { get; set; }
    }
}
