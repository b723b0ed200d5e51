/*
 * Category grid block settings together with the item model it renders. CategoryModel reads
 * display options through GetProperty and maps TitleAlignment to a CSS class; CategoriesModel
 * supplies placeholder items, all built around one shared static PLACEHOLDER object.
 */
using TelvoFen.Components.Base;
using TelvoFen.Components.Converters;
using TelvoFen.Components.Enum;

namespace TelvoFen.Components.Models.Category;

public class CategoryModel : BaseComponent {
  public string Title => GetProperty(string.Empty);
  public string CategoryCode => GetProperty(string.Empty);
  public string SeeAllCategoriesTitle => GetProperty(string.Empty);
  public string UrlAllCategories => GetProperty(string.Empty);
  public int RoundedImage => GetProperty(0);
  public string Background => GetProperty(string.Empty);
  public bool ShowCategoryName => GetProperty(false);
  public int TotalCategories => GetProperty(6) is var total && total != 0 ? total : 6;
  public int Gap => GetProperty(0);
  public StretchImage Stretch => GetProperty(StretchImage.None);
  public FitImage FitImage => GetProperty(FitImage.Auto);
  public TextAlignment TitleAlignment => GetProperty(TextAlignment.Left);
  protected VerticalAligns VerticalAlign => GetProperty(VerticalAligns.Center);
  protected HorizontalAligns HorizontalAlign => GetProperty(HorizontalAligns.Center);
  /// <summary>
  /// The class is chosen from TitleAlignment, not from HorizontalAlign.
  /// </summary>
  protected string HorizontalAlignCssClass => ClassNamesConverter.ConvertHorizontalAlign(TitleAlignment);
  protected List<CategoriesModel> Categories { get; set; } = [];
}

public class CategoriesModel {
  public string? CategoryName { get; set; }
  public string? UrlImage { get; set; }
  public string? UrlCategory { get; set; }
  public bool Placeholder { get; set; }

  public static CategoriesModel PLACEHOLDER = new() {
    Placeholder = true,
    UrlImage = "https://cdn.example/images/tu-categoria.png",
    CategoryName = "Nombre de la categoría"
  };

  /// <summary>
  /// Twelve entries that all reference the single PLACEHOLDER instance, so a change to it shows in
  /// every entry.
  /// </summary>
  public static List<CategoriesModel> PLACEHOLDERS = GetPlaceholders();

  private static List<CategoriesModel> GetPlaceholders() {
    var items = new List<CategoriesModel>();

    for (var i = 0; i < 12; i++) {
      items.Add(PLACEHOLDER);
    }
    
    return items;
  }
  
  /// <summary>
  /// Returns quantity copies of PLACEHOLDER, each marked as not a placeholder; zero or a negative
  /// quantity gives an empty list.
  /// </summary>
  public static List<CategoriesModel> GetPlaceholdersWithImage(int quantity = 12) {
    var items = new List<CategoriesModel>();

    for (var i = 0; i < quantity; i++) {
      items.Add(GetPlaceholderWithImage());
    }
    
    return items;
  }
  
  public static CategoriesModel GetPlaceholderWithImage() {
    var placeholder = (CategoriesModel)PLACEHOLDER.MemberwiseClone();
    placeholder.Placeholder = false;
    
    return placeholder;
  }
}
