/*
 * Product data for cards and lists, plus static placeholder helpers. PLACEHOLDER is one shared
 * instance, and GetPlaceholders fills a list with repeated references to it.
 * GetPlaceholdersWithImage instead builds separate shallow copies marked as non-placeholders.
 */
using TelvoFen.Components.Models.Category;

namespace TelvoFen.Components.Models.Product;

public class ProductModel
{
    public static ProductModel PLACEHOLDER = new()
    {
        ProductCode = System.Guid.NewGuid().ToString(),
        UrlImage = "https://storage.example/pwa/images/tu-producto.png",
        ProductName = "Nombre del producto",
        IsPlaceholder = true
    };

    /// <summary>
    /// Static fields initialize in textual order, so PLACEHOLDER already exists when this runs;
    /// placing this line above it would fill the list with nulls.
    /// </summary>
    public static List<ProductModel> PLACEHOLDERS = GetPlaceholders();
    public string ProductCode { get; set; }
    public string ProductType { get; set; }
    public string ProductName { get; set; }
    public string UrlImage { get; set; }
    public string UrlDetail { get; set; }
    public string PriceFormatted { get; set; }
    public int Quantity { get; set; }
    public bool InStock { get; set; }
    public bool HasDiscount { get; set; }
    public bool InWishList { get; set; }
    public bool IsAuthenticated { get; set; }
    public bool CollectTax { get; set; }
    public bool IsPlaceholder { get; set; }
    public bool ShowPrice { get; set; }
    public DateTime ServerTime { get; set; }
    public DiscountModel Discount { get; set; }
    public List<ThumbnailImageModel> ThumbnailsImage { get; set; }
    public Func<string, Task<(bool, string)>> ToggleToWishList { get; set; }

    /// <summary>
    /// Adds the same instance quantity times, e.g. 3 gives three references to one object; zero or
    /// a negative count gives an empty list.
    /// </summary>
    public static List<ProductModel> GetPlaceholders(int quantity = 12)
    {
        var placeHolders = new List<ProductModel>();
        int i = 0;
        while (i < quantity)
        {
            placeHolders.Add(PLACEHOLDER);
            i++;
        }

        return placeHolders;
    }

    public static List<ProductModel> GetPlaceholdersWithImage(int quantity = 12)
    {
        var placeHolders = new List<ProductModel>();
        int i = 0;
        while (i < quantity)
        {
            placeHolders.Add(GetPlaceholderWithImage());
            i++;
        }

        return placeHolders;
    }

    public static ProductModel GetPlaceholderWithImage()
    {
        // MemberwiseClone is shallow: the copy keeps the same ProductCode and shares reference
        // fields, and clearing IsPlaceholder affects only the copy.
        var placeholder = (ProductModel)PLACEHOLDER.MemberwiseClone();
        placeholder.IsPlaceholder = false;
        return placeholder;
    }
}
