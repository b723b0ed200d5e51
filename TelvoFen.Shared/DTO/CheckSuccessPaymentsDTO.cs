/*
 * Masked card number with user and business ids, all nullable strings.
 */
namespace TelvoFen.Shared.DTO
{
    public class CheckSuccessPaymentsDTO
    {        
        public string? MaskedCreditCard { get; set; }
        public string? UserId { get; set; }
        public string? BusinessId { get; set; }
    }
}
