/*
 * Holds the shopper's checkout choices between steps. Payment and delivery methods are string
 * codes compared with the constants, alongside delivery date and time, wallet and points flags,
 * and the order, address and transfer data. The constructor and Reset both apply the defaults:
 * delivery method Delivery, no payment method, a new TransferData, and the current date and time.
 * Reset also clears the order, the address and the two flags.
 */
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using System;

namespace SharedUI.Common
{
    public class CheckoutData : ICheckoutData
    {
        public const string CashOnDelivery = "CashOnDelivery";
        public const string BankTransferPayment = "BankTransferPayment";

        public const string Delivery = "OrderDelivery";
        public const string Pickup = "OrderPicking";

        private string selectedPaymentMethod;

        public string SelectedPaymentMethod 
        {
            get { return selectedPaymentMethod; }
            set { selectedPaymentMethod = value; }
        }

        public string SelectedDeliveryMethod { get; set; }

        public DateTime DeliveryDateTime
        {
            get
            {
                // Takes the day from DeliveryDate and the clock time from DeliveryTime. For
                // example, a DeliveryDate at 00:00 on some day and a DeliveryTime at 14:30 on any
                // day give that first day at 14:30.
                return DeliveryDate.Date + DeliveryTime.TimeOfDay;
            }
        }

        public DateTime DeliveryDate { get; set; }

        public DateTime DeliveryTime { get; set; }

        public bool IsCashOnDelivery { get => this.SelectedPaymentMethod == CashOnDelivery; }

        public bool IsBankTransferPayment { get => this.SelectedPaymentMethod == BankTransferPayment; }

        public bool UseWallet { get; set; }

        public bool UsePoints { get; set; }

        public OrderModel Order { get; set; }

        public UserAddressModel Address { get; set; }

        public TelvoFen.Shared.Models.Checkout.TransferData TransferData { get; set; }

        public CheckoutData()
        {
            this.SetDefault();
        }

        private void SetDefault()
        {
            TransferData = new TelvoFen.Shared.Models.Checkout.TransferData();

            SelectedDeliveryMethod = Delivery;
            SelectedPaymentMethod = null;

            DeliveryDate = DateTime.Now;
            DeliveryTime = DateTime.Now;
           
        }

        public void Reset()
        {
            SetDefault();

            DeliveryDate = DateTime.Now;
            
            Order = null;
            Address = null;

            UsePoints = false;
            UseWallet = false;
        }
    }
}
