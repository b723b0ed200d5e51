/*
 * One combo entry: a product code and its unit quantity.
 */
namespace TelvoFen.Shared.DTO
{
    public class ComboItemDetailDTO
    {
        public string ProductCode { get; set; }
        public int Quantity { get; set; }
    }
}
