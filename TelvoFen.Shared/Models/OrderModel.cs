/*
 * Holds an order with its amounts, status, payment result, invoice data, lines, resources, extra
 * properties, driver and addresses, and derives its totals from the stored amounts. All totals
 * share one base: shipping minus shipping discount, plus subtotal, minus discount, plus tax. The
 * variants then subtract redeemed points, the wallet amount or both, and clamp the result at zero.
 */
using TelvoFen.Shared.Models.Orders;

namespace TelvoFen.Shared.Models
{
    public class OrderModel
    {
        public string OrderId { get; set; }
        public string UserId { get; set; }
        public string FromIp { get; set; }
        public string UserEmail { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastModified { get; set; }
        public string Status { get; set; }

        public string CustomStatus { get; set; }

        public int ItemCount { get; set; }
        public decimal SubTotal { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal ShippingDiscount { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal ShippingTax { get; set; }
        public string BusinessId { get; set; }
        public string Comments { get; set; }
        public string CouponId { get; set; }
        public decimal? WalletAmountRedeem { get; set; }

        /// <summary>
        /// Total is the base with no redemptions and no clamp, so it goes negative when discounts
        /// exceed the charges.
        /// </summary>
        public decimal Total
        {
            get
            {
                return ShippingAmount - ShippingDiscount + SubTotal - DiscountAmount + TaxAmount;
            }
        }
        /// <summary>
        /// Example: shipping 10, shipping discount 2, subtotal 100, discount 20 and tax 12 give a
        /// base of 100. With 30 in points and 80 in wallet the result is max(0, -10) = 0. Null
        /// redemptions count as zero.
        /// </summary>
        public decimal GrandTotal => Math.Max(0, ShippingAmount - ShippingDiscount + SubTotal - DiscountAmount + TaxAmount - PointsAmountRedeem.GetValueOrDefault() - WalletAmountRedeem.GetValueOrDefault());

        /// <summary>
        /// With the same example, 100 - 30 = 70; the wallet amount is ignored.
        /// </summary>
        public decimal TotaWithPoints => Math.Max(0, ShippingAmount - ShippingDiscount + SubTotal - DiscountAmount + TaxAmount - PointsAmountRedeem.GetValueOrDefault());

        /// <summary>
        /// With the same example, 100 - 80 = 20; points are ignored.
        /// </summary>
        public decimal TotaWithWallet => Math.Max(0, ShippingAmount - ShippingDiscount + SubTotal - DiscountAmount + TaxAmount - WalletAmountRedeem.GetValueOrDefault());
        public decimal ShippingAmount { get; set; }
        public bool? IsCanceled { get; set; }

        public string OrderType { get; set; }

        public string AssignedTo { get; set; }

        public string InvoiceNo { get; set; }

        public string InvoiceSerie { get; set; }

        public string BranchOfficeId { get; set; }

        public string CreditCardId { get; set; }


        public string PaymentStatus { get; set; }

        public string OrderIdSequence { get; set; }

        public string TransactionID { get; set; }

        public string PaymentID { get; set; }

        public string ErrorDescription { get; set; }

        public string ErrorCode { get; set; }

        public string AuthorizationCode { get; set; }

        public decimal? DiscountRate { get; set; }

        public bool? IsCoBrandedCreditCard { get; set; }
        /// <summary>
        /// Excludes shipping and tax; with the example above it gives 80.
        /// </summary>
        public decimal SubTotalWithoutDiscount => SubTotal - DiscountAmount;
        public int TotalPages { get; set; }
        public CustomOrderStatuModel CustomOrderStatu { get; set; }

        /// <summary>
        /// default! leaves these collections null until they are set; the marker only silences
        /// nullable warnings.
        /// </summary>
        public List<OrdersDetailModel> OrdersDetails { get; set; } = default!;

        public PickupOrderModel PickupOrder { get; set; }

        public List<OrdersResourceModel> OrderResources { get; set; } = default!;

        public List<AdditionalPropertiesOrderModel> AdditionalProperties { get; set; } = default!;

        public OrderDriverInfoModel Driver { get; set; } = default!;
        public OrderShippingAddressModel ShippingAddress { get; set; }

        public decimal Duration { get; set; }
        public int TotalPoints { get; set; }
        public int TotalUsedPoints { get; set; }
        public decimal TotalPointAmount { get; set; }
        public decimal? PointsAmountRedeem { get; set; }
        public decimal TotalWallet { get; set; }

        public CanceledOrderModel ReasonsCancelation { get; set; }
        /// <summary>
        /// True whenever a Driver object is set, regardless of its contents.
        /// </summary>
        public bool HasDriver
        {
            get { return Driver != null; }
        }

        public bool ShowUserNotes
        {
            // A whitespace-only comment still counts as a note here, unlike
            // OrdersDetailModel.ShowNotes.
            get { return !string.IsNullOrEmpty(Comments); }
        }
    }
}
