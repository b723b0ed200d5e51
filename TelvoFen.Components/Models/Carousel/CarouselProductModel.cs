/*
 * Product carousel block plus the settings types it uses. CarouselProductModel reads card, title
 * and carousel options through GetProperty, passing the shared CarouselDefaultSettings.Default
 * preset for the carousel settings, and builds the title and card CSS class strings.
 * CarouselSettings and CarouselResponsiveSettings describe a carousel and its per-breakpoint
 * overrides.
 */
using TelvoFen.Components.Base;
using TelvoFen.Components.ElementProperties;
using TelvoFen.Components.Enum;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Converters;
using Microsoft.AspNetCore.Components;

namespace TelvoFen.Components.Models.Carousel;

public class CarouselProductModel : BaseComponent, ITextHorizontalAlignmentElement, IProductCardSettings {
  public string CategoryCode => GetProperty(string.Empty);
  protected string Title => GetProperty(string.Empty);
  /// <summary>
  /// Product is a Blazor component parameter set by the parent, unlike the settings read through
  /// GetProperty.
  /// </summary>
  [Parameter] public List<ProductModel> Product { get; set; } = [];
  public TextAlignment TitleAlignment => GetProperty(TextAlignment.Center);
  protected CarouselSettings CarouselSettings => GetProperty(CarouselDefaultSettings.Default);
  public int RoundedImage => GetProperty(0);
  public bool ShowProductName => GetProperty(true);
  public bool ShowPrice => GetProperty(true);
  public bool ShowDiscount => GetProperty(true);
  public string ProductCard => GetProperty(string.Empty);
  public string Background => GetProperty(string.Empty);
  public string ProductCardBackground => GetProperty(string.Empty);
  public string CarouselType => GetProperty(string.Empty);
  public string CardStyle => GetProperty(string.Empty);
  public bool ShowWishListIcon => GetProperty(true);
  public string StretchImage => GetProperty(string.Empty);
  public int TitleFontSize => GetProperty(16);
  public int ChildCount => GetProperty(0);
  /// <summary>
  /// Joins the card background, the inherited AllCssClasses and card-product; this string is not
  /// trimmed, so empty parts leave extra spaces.
  /// </summary>
  public string ClassContent => $"{ProductCardBackground} {AllCssClasses} card-product";

  protected string ClassNames =>
    $"{FontSizeClassName} {ClassNamesConverter.ConvertHorizontalAlign(TitleAlignment)}".Trim();

  private string FontSizeClassName {
    get {
      if (TitleFontSize > 0) {
        return $"text-x{TitleFontSize}";
      }

      return string.Empty;
    }
  }
}

/// <summary>
/// Property initializers give a new instance autoplay speed 4000, delay 500, infinite on, dots and
/// arrows on, effect DEFAULT and three slides; Responsive and Height start null.
/// </summary>
public class CarouselSettings {
  public int AutoplaySpeed { get; set; } = 4000;
  public int Delay { get; set; } = 500;
  public bool Autoplay { get; set; }
  public bool Infinite { get; set; } = true;
  public bool Dots { get; set; } = true;
  public bool Arrows { get; set; } = true;
  public bool ItemCardFillColor { get; set; }
  public bool OverflowVisibility { get; set; }
  public bool FullWidth { get; set; }
  public string Effect { get; set; } = "DEFAULT";
  public int SlidesToShow { get; set; } = 3;
  public bool ShowNextItem { get; set; }
  public string Height { get; set; }
  public decimal DistortionMin { get; set; }
  public decimal DistortionMax { get; set; }
  public int ThumbnailSize { get; set; }
  public int Gap { get; set; }

  public IEnumerable<CarouselResponsiveSettings> Responsive { get; set; }
}

public class CarouselResponsiveSettings {
  public string BreakpointName { get; set; }
  public int Breakpoint { get; set; }
  public CarouselSettings Settings { get; set; }
}
