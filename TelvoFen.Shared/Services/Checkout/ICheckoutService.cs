namespace TelvoFen.Shared.Services.Checkout
{
    /// <summary>
    /// The checkout service the checkout page is given; it has no members.
    /// </summary>
    public interface ICheckoutService
    {
    }
}
