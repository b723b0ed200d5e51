/*
 * Holds one store product's catalog, price, stock, discount, image and combo fields as a plain
 * settable record. Two read-only properties are recomputed on every read: a random sort key and a
 * JSON map of a combo's chosen extras. Only the wish flag raises PropertyChanged, through
 * OnPropertyChanged. Static fields expose one shared placeholder product and a twelve-item list
 * built from it.
 */
using System; 
using System.Collections.Generic; 
using System.ComponentModel; 
using System.Linq; 
using System.Text.Json; 
using System.Runtime.CompilerServices;

namespace TelvoFen.Shared.Models;

public class ProductModel: INotifyPropertyChanged
{ 
    public string ProductCode { get; set; }
    public string BusinessId { get; set; }
    public string Brand { get; set; }
    public string ProductName { get; set; }
    public string ProductDescription { get; set; }
    public string Model { get; set; }
    public string Color { get; set; }
    public decimal Price { get; set; }
    public bool InStock { get; set; }
    public int Quantity { get; set; }
    public bool CollectTax { get; set; }
    public DateTime CreationDate { get; set; }
    public DateTime SaveInLocalStorageDate { get; set; }
    public bool Active { get; set; }
    public string? Tags { get; set; }
    public int ViewsCount { get; set; }
    /// <summary>
    /// Returns a new GUID on every read, so sorting by it gives a different order each time and two
    /// reads of the same product never match.
    /// </summary>
    public string RandomSort => Guid.NewGuid().ToString(); 
    public bool ShowInFeatured { get; set; }
    public bool WithDiscount { get; set; }
    public decimal DiscountValue { get; set; }
    public string? ImageAlternativeText { get; set; }
    public string? ImageRedirectTo { get; set; }
    public string? ResourceLink { get; set; }
    public string? ImageFileName { get; set; }
    public string? ProductType { get; set; } 
    public bool ComboIsModifiable { get; set; } 
    public bool IsPlaceholder { get; set; } = false; 
    public string? DiscountId { get; set; } 
    public string? ComboParent { get; set; } 
    public DiscountModel? Discount { get; set; } 
    public List<ComboVariantsModel>? ComboVariants { get; set; } 
    public List<ProductModel>? Related { get; set; } = null; 
    public List<CommentModel>? Comments { get; set; } = null; 
    public List<ProductImagesModel>? Images { get; set; } = null; 
    public List<ProductCustomFieldsVariantModel>? CustomFields { get; set; } 
    public List<ComboDetailModel>? ComboDetail { get; set; } 
    public string SelectedExtras => GetExtras();
    private string GetExtras()
    {
        try
        {
            // Only products whose type is COMBO, in any letter case, have extras; a null or other
            // type yields an empty string.
            if (ProductType?.Equals("COMBO", StringComparison.InvariantCultureIgnoreCase) ?? false)
            {
                if (ComboDetail != null)
                {
                    Dictionary<string, int> extras = new Dictionary<string, int>();
                    // Each code marked AddExtra is recorded once with count 1 and later duplicates
                    // are skipped; e.g. extras A, A, B plus an unmarked C give {"A":1,"B":1}.
                    foreach (ComboDetailModel extra in ComboDetail.Where(e => e.AddExtra == true))
                    {
                        if (!extras.ContainsKey(extra.ProductFCCode!))
                        {
                            extras.Add(extra.ProductFCCode!, 1);
                        }
                    }
                    return JsonSerializer.Serialize(extras, new JsonSerializerOptions { PropertyNamingPolicy = null }); 
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }
        catch(Exception)
        {
            // Any failure, such as a null ProductFCCode used as a dictionary key, yields an empty
            // string instead of throwing.
            return string.Empty;
        }
    }
    public List<string>? CurrentValues { get; set; } 
    public int ProductsSold { get; set; } = 0; 
    private bool isWish;
    public bool IsWish
    {
        get { return isWish; }
        // Raises the event on every set, even when the value is unchanged.
        set { isWish = value; OnPropertyChanged(nameof(IsWish)); }
    }
    public event PropertyChangedEventHandler? PropertyChanged;

    public void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    /// <summary>
    /// One shared instance, so a change to it shows in every entry of PLACEHOLDERS.
    /// </summary>
    public static ProductModel PLACEHOLDER = new ProductModel() { ProductCode = string.Empty, ResourceLink = "/images/placeholder-product.gif", IsPlaceholder = true };
    /// <summary>
    /// Must stay below PLACEHOLDER: static initializers run in text order, so GetPlaceholders reads
    /// PLACEHOLDER after it is already set.
    /// </summary>
    public static List<ProductModel> PLACEHOLDERS = GetPlaceholders();
    private static List<ProductModel> GetPlaceholders()
    {
        List<ProductModel> placeholders = new List<ProductModel>();
        for(int i = 0; i < 12; i++)
        {
            // Adds the same instance twelve times rather than twelve copies.
            placeholders.Add(PLACEHOLDER!);
        }
        return placeholders;
    }
}
