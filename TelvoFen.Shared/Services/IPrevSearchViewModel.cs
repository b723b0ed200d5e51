/*
 * Holds three settable flags for showing brands, categories and product deals.
 */
namespace TelvoFen.Shared.Services;

public interface IPrevSearchViewModel
{
    bool ShowBrands { get; set; }
    bool ShowCategories { get; set; }
    bool ShowProductDeals { get; set; }
}
