/*
 * Read-only display flags for a product card. StretchImage is typed as a string here, not as the
 * StretchImage enum, so the type does not limit its values.
 */
namespace TelvoFen.Components.ElementProperties
{
    public interface IProductCardSettings
    {
        int RoundedImage { get; }
        string StretchImage { get; }

        bool ShowProductName { get; }

        bool ShowPrice { get; }

        bool ShowDiscount { get; }

        bool ShowWishListIcon { get; }
    }
}
