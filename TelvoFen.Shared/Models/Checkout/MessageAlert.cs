/*
 * Holds an alert's title, message and type as text.
 */
namespace TelvoFen.Shared.Models.Checkout
{
    public class MessageAlert
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Type { get; set; }
    }
}
