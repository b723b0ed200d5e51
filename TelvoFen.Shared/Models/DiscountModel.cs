/*
 * Holds a discount's value, an optional quantity, an optional expiry-timer flag and the start and
 * end of its active period.
 */
namespace TelvoFen.Shared.Models
{    
    public class DiscountModel
    {               
        public decimal? DiscountQuantity { get; set; }        
        public decimal DiscountValue { get; set; }
        public bool? ShowDealExpiryTimer { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string RoyaltiesType { get; set; }

    }
}
