/*
 * Describes one transfer type: id, name, owner, currency, icon, the page URL to open and whether
 * that page opens inside an iframe.
 */
namespace TelvoFen.Shared.Models.BankAccount
{
    public class TransferTypes
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }
        public string Currency { get; set; }
        public string PageUrl { get; set; }
        public string Icon { get; set; }
        public bool OpenOnIframe { get; set; }

    }
}
