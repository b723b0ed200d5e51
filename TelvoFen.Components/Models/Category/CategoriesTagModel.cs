/*
 * Category tag block whose title CSS class comes from a font-size setting, with ten blank
 * placeholder categories held statically.
 */
using TelvoFen.Components.Base;
using Microsoft.AspNetCore.Components;

namespace TelvoFen.Components.Models.Category;

public class CategoriesTagModel : BaseComponent {
  protected int TitleFontSize => GetProperty(14);
  protected string CategoryCode => GetProperty(string.Empty);
  protected List<CategoriesModel> Categories { get; set; } = [];

  protected string TitleClasses {
    get {
      var classNames = $"{FontSizeClassName}";

      return classNames.Trim();
    }
  }

  private string FontSizeClassName {
    get {
      if (TitleFontSize > 0) {
        // A size of 14 yields text-x14; zero or a negative size yields no class.
        return $"text-x{TitleFontSize}";
      }

      return string.Empty;
    }
  }
  
  /// <summary>
  /// Built once when the type loads, and the same list instance is shared by every user.
  /// </summary>
  public static List<CategoriesModel> PLACEHOLDERS = GetPlaceholders().ToList();

  private static IEnumerable<CategoriesModel> GetPlaceholders() {
    for (var i = 0; i < 10; i++) yield return new CategoriesModel { Placeholder = true };
  }
}
