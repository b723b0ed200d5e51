/*
 * Holds one order's stored amounts, payment and status fields, plus the entities it links to, and
 * works out derived values each time they are read. Total and SubTotalWithoutDiscount are computed
 * from the stored amounts. AdditionalProducts cuts Comments at a marker phrase, and ShowUserNotes
 * depends on what remains. PropertyChanged is raised only through OnPropertyChanged; the
 * auto-properties here do not call it.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using TelvoFen.Shared.Models.UserRating;

namespace TelvoFen.Shared.Models.Orders
{
    public class BranchOfficeOrderModel
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        #region Propiedades extra
        public decimal? WalletAmountRedeem { get; set; }
        public decimal? PointsAmountRedeem { get; set; }
        public decimal ShippingAmount { get; set; }
        public string OrderId { get; set; }
        public string UserId { get; set; }
        public string FromIp { get; set; }
        public string UserEmail { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastModified { get; set; }
        public string Status { get; set; }
        public int ItemCount { get; set; }
        public decimal SubTotal { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal ShippingDiscount { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal ShippingTax { get; set; }
        public string BusinessId { get; set; }
        public string ShoppingCartComments { get; set; }
        public string Comments { get; set; }
        public string? CouponId { get; set; }
        public string OrderType { get; set; }
        public string CustomStatus { get; set; }
        public bool? IsCanceled { get; set; }
        public string CreditCardId { get; set; }
        public string PaymentStatus { get; set; }
        public string OrderIdSequence { get; set; }
        public string? TransactionID { get; set; }
        public string ErrorDescription { get; set; }
        public string ErrorCode { get; set; }
        public decimal? DiscountRate { get; set; }
        public bool? IsCoBrandedCreditCard { get; set; }
        public int TotalPages { get; set; }
        #endregion

        #region Propiedades Calculadas
        /// <summary>
        /// True only when a cancellation record reports a reason and IsCanceled is true; a null on
        /// either side counts as false.
        /// </summary>
        public bool HasReasonCancelation =>
            (ReasonsCancelation?.HasReasonCancelation ?? false) && (IsCanceled ?? false);

        /// <summary>
        /// Uses the invariant culture, so day/month order stays fixed whatever the user's culture;
        /// hh with tt gives a 12-hour clock, so 14:05 formats as 02:05 PM.
        /// </summary>
        public string LastModifiedFormated => LastModified.ToString("dd/MM/yyyy hh:mm tt", CultureInfo.InvariantCulture);
        /// <summary>
        /// For example, SubTotal 100 + TaxAmount 16 + ShippingAmount 20 - DiscountAmount 10 = 126;
        /// ShippingDiscount, ShippingTax and the wallet or points redemptions are not part of this
        /// sum.
        /// </summary>
        public decimal Total => SubTotal + TaxAmount + ShippingAmount - DiscountAmount;
        public decimal SubTotalWithoutDiscount =>
            SubTotal - DiscountAmount;

        public string StatusOrder { get; set; }
        public string AdditionalProducts
        {
            get
            {
                try
                {
                    // Contains is an ordinal, case-sensitive match; null Comments gives false and
                    // falls through to return null.
                    if (Comments?.Contains("Comentarios de la orden") ?? false)
                    {
                        // Keeps only the text before the first marker, so "extra salsa Comentarios
                        // de la orden: ring bell" yields "extra salsa "; a marker at the start
                        // yields an empty string.
                        return Comments.Substring(0, Comments.IndexOf("Comentarios de la orden"));
                    }
                }
                catch (Exception) { }
                // Reached when there is no marker or the substring step throws, so the full
                // Comments, possibly null, is returned.
                return Comments;
            }
        }
        /// <summary>
        /// False when the text before the marker is null, empty or only whitespace.
        /// </summary>
        public bool ShowUserNotes => !string.IsNullOrEmpty(AdditionalProducts?.Trim());
        #endregion

        #region Propiedades calculadas localmente
        public bool ShowRating { get; set; }
        public bool AllowReview { get; set; }
        #endregion



        #region Relaciones
        public BranchOffice.BranchOfficeModel? BranchOffice { get; set; }
        public OrdersStatusModel? CustomOrderStatu { get; set; }
        public CanceledOrderModel? ReasonsCancelation { get; set; }
        public OrderDriverInfoModel? Driver { get; set; }
        public PickerUserInfoModel? Picker { get; set; }
        public UserRatingModel? Review { get; set; }
        #endregion

        /// <summary>
        /// CallerMemberName fills name with the calling member's name, so a setter can call this
        /// without arguments.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
