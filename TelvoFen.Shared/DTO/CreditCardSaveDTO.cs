/*
 * The API's answer to saving a credit card.
 */
namespace TelvoFen.Shared.DTO;

public class CreditCardSaveDTO
{
    public bool Success { get; set; }
}
