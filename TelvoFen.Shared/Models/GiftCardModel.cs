/*
 * Describes a gift card offer: its business, active and deleted flags, validity in days, a start
 * and end window, an image file name and amounts.
 */
namespace TelvoFen.Shared.Models
{
    public class GiftCardModel
    {
        public string GiftCardId { get; set; }
        public string BusinessId { get; set; }
        public int GiftCardValidDays { get; set; }
        public bool GiftCardActive { get; set; }
        public bool GiftCardDeleted { get; set; }
        public string GiftCardName { get; set; }
        /// <summary>
        /// Five fixed amount fields sit alongside the Amounts list, and nothing here keeps the two
        /// in step.
        /// </summary>
        public decimal GiftCardMountOne { get; set; }
        public decimal GiftCardMountTwo { get; set; }
        public decimal GiftCardMountThree { get; set; }
        public decimal GiftCardMountFour { get; set; }
        public decimal GiftCardMountFive { get; set; }
        public DateTime GiftCardCreatedDate { get; set; }
        public DateTime GiftCardStartDate { get; set; }
        public DateTime GiftCardEndDate { get; set; }
        public string GiftCardFilename { get; set; }
        public List<decimal> Amounts { get; set; }
    }
}
