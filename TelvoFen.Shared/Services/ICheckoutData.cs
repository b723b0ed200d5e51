using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Checkout;

namespace TelvoFen.Shared.Services;

public interface ICheckoutData
{
    UserAddressModel Address { get; set; }
    DateTime DeliveryDate { get; set; }
    DateTime DeliveryDateTime { get; }
    DateTime DeliveryTime { get; set; }
    bool IsBankTransferPayment { get; }
    bool IsCashOnDelivery { get; }

    /// <summary>
    /// Gets or sets the order model.
    /// </summary>
    /// <value>
    /// The order model.
    /// </value>
    OrderModel Order { get; set; }

    string SelectedDeliveryMethod { get; set; }
    string SelectedPaymentMethod { get; set; }
    TransferData TransferData { get; set; }
    public bool UsePoints { get; set; }
    public bool UseWallet { get; set; }

    /// <summary>
    /// Resets all class properties values.
    /// </summary>
    void Reset();
}
