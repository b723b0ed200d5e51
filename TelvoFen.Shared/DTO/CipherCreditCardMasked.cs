/*
 * Holds one nullable CipherCreditCardId string and nothing else.
 */
namespace TelvoFen.Shared.DTO
{
    public class CipherCreditCardMasked
    {
        public string? CipherCreditCardId { get; set; }
    }
}
