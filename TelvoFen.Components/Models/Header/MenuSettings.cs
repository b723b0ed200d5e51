/*
 * Holds a menu's most-viewed products; Default supplies an instance with an empty list.
 */
using TelvoFen.Components.Models.Product;

namespace TelvoFen.Components.Models.Header;

public class MenuSettings
{
    public IEnumerable<ProductModel> MostViewedProducts { get; set; }
    /// <summary>
    /// Builds a new instance on each access, so callers never share one default.
    /// </summary>
    public static MenuSettings Default => new MenuSettings
    {
        MostViewedProducts = new List<ProductModel>()
    };
}
