/*
 * Category tree block: CategoryTreeItemModel is a recursive node with subcategories and a
 * collapsed flag, and CategoryTreeModel reads title settings and builds the CSS classes for its
 * container and title. Placeholders come either from the shared PLACEHOLDER node or from ten
 * freshly created empty nodes.
 */
using TelvoFen.Components.Base;
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Converters;
using TelvoFen.Components.ElementProperties;
using TelvoFen.Components.Enum;

namespace TelvoFen.Components.Models.Category;

public class CategoryTreeItemModel {
  public string CategoryCode { get; set; } = string.Empty;
  public string Catalog { get; set; } = string.Empty;
  public string CategoryName { get; set; } = string.Empty;
  public string UrlImage { get; set; }
  public string UrlCategory { get; set; }
  public bool Placeholder { get; set; }
  public bool Collapsed { get; set; }

  public List<CategoryTreeItemModel> SubCategories { get; set; } = new();

  public static CategoryTreeItemModel PLACEHOLDER = new() {
    Placeholder = true,
    UrlImage = "https://cdn.example/images/tu-categoria.png",
    CategoryName = "Nombre de la categoría"
  };

  public static List<CategoryTreeItemModel> GetPlaceholdersWithImage(int quantity = 12) {
    var items = new List<CategoryTreeItemModel>();

    for (var i = 0; i < quantity; i++) {
      // This copies the reference, not the node, so every entry in the list is the same
      // PLACEHOLDER object.
      var placeholder = PLACEHOLDER;
      items.Add(placeholder);
    }

    return items;
  }

  public static CategoryTreeItemModel GetPlaceholderWithImage() {
    var placeholder = (CategoryTreeItemModel)PLACEHOLDER.MemberwiseClone();
    placeholder.Placeholder = false;

    return placeholder;
  }
}

public class CategoryTreeModel : BaseComponent, ITextHorizontalAlignmentElement {
  public string CategoryCode => GetProperty(string.Empty);
  public string Title => GetProperty(string.Empty);

  public TextAlignment TitleAlignment => GetProperty(TextAlignment.Left);

  public int TitleFontSize => GetProperty(14);

  public List<CategoryTreeItemModel>? Categories { get; set; }

  protected string HorizontalAlignCssClass => ClassNamesConverter.ConvertHorizontalAlign(TitleAlignment);

  protected string Classes {
    get {
      // A null Component or a null CssClass gives an empty string.
      var classes = $"{Component?.CssClass ?? ""}";

      return classes.Trim();
    }
  }

  protected string TitleClasses {
    get {
      // With size 14 this is text-x14 followed by the alignment class; Trim removes the leading
      // space when the size is zero or less and no font class is produced.
      var classNames = $"{FontSizeClassName} {HorizontalAlignCssClass}";

      return classNames.Trim();
    }
  }

  protected string FontSizeClassName {
    get {
      if (TitleFontSize > 0) {
        return $"text-x{TitleFontSize}";
      }

      return string.Empty;
    }
  }

  public static List<CategoryTreeItemModel> PLACEHOLDERS = GetPlaceholders().ToList();

  private static IEnumerable<CategoryTreeItemModel> GetPlaceholders() {
    // Each iteration yields a new node, unlike the shared PLACEHOLDER.
    for (var i = 0; i < 10; i++) yield return new CategoryTreeItemModel { Placeholder = true };
  }
}
