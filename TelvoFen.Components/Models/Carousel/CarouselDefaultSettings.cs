/*
 * Static carousel presets: each sets a top-level slide count with arrows off and autoplay on, plus
 * a Responsive list of breakpoint overrides listed from widest to narrowest. Every preset is
 * created once and shared; Default, ModalProductDetail, DefaultUserReviews and BannerSlide are
 * readonly fields, while DefaultFeatured and QuickCardV can be reassigned, and all the objects
 * stay mutable, so editing one changes it for every user. Properties not set here take the
 * CarouselSettings initializers.
 */
namespace TelvoFen.Components.Models.Carousel;

public class CarouselDefaultSettings {
  /// <summary>
  /// SlidesToShow is 5 at the top level and 4, 4, 3 and 2 for breakpoints 1200, 992, 768 and 568;
  /// the nested Settings leave Responsive null and keep class defaults such as autoplay speed 4000
  /// and dots on.
  /// </summary>
  public static readonly CarouselSettings Default = new() {
    SlidesToShow = 5,
    Arrows = false,
    Autoplay = true,
    Responsive = new List<CarouselResponsiveSettings> {
      new() {
        Breakpoint = 1200,
        BreakpointName = "Pantalla extra grande",
        Settings = new CarouselSettings {
          SlidesToShow = 4,
          Arrows = false,
          Autoplay = true
        }
      },
      new() {
        Breakpoint = 992,
        BreakpointName = "Pantalla grande",
        Settings = new CarouselSettings {
          SlidesToShow = 4,
          Arrows = false,
          Autoplay = true
        }
      },
      new() {
        Breakpoint = 768,
        BreakpointName = "Pantalla mediana",
        Settings = new CarouselSettings {
          SlidesToShow = 3,
          Arrows = false,
          Autoplay = true
        }
      },
      new() {
        Breakpoint = 568,
        BreakpointName = "Pantalla mediana",
        Settings = new CarouselSettings {
          SlidesToShow = 2,
          Arrows = false,
          Autoplay = true
        }
      }
    }
  };

  /// <summary>
  /// Three slides at the top level and at 1200, one at 575; these entries set no BreakpointName, so
  /// it stays null.
  /// </summary>
  public static CarouselSettings DefaultFeatured = new() {
    SlidesToShow = 3,
    Arrows = false,
    Autoplay = true,
    Responsive = new List<CarouselResponsiveSettings> {
      new() {
        Breakpoint = 1200,
        Settings = new CarouselSettings {
          SlidesToShow = 3,
          Arrows = false,
          Autoplay = true
        }
      },
      new() {
        Breakpoint = 575,
        Settings = new CarouselSettings {
          Arrows = false,
          SlidesToShow = 1,
          Autoplay = true
        }
      }
    }
  };

  /// <summary>
  /// Five slides at the top level, then four at 1200, three at 992 and one at 575.
  /// </summary>
  public static CarouselSettings QuickCardV = new() {
    SlidesToShow = 5,
    Arrows = false,
    Autoplay = true,
    Responsive = new List<CarouselResponsiveSettings> {
      new() {
        Breakpoint = 1200,
        Settings = new CarouselSettings {
          SlidesToShow = 4,
          Arrows = false,
          Autoplay = true
        }
      },
      new() {
        Breakpoint = 992,
        Settings = new CarouselSettings {
          Arrows = false,
          SlidesToShow = 3,
          Autoplay = true
        }
      },
      new() {
        Breakpoint = 575,
        Settings = new CarouselSettings {
          Arrows = false,
          SlidesToShow = 1,
          Autoplay = true
        }
      }
    }
  };

  /// <summary>
  /// The top level shows three, but the 1200 override shows four; the narrowest override is at 320
  /// with one slide.
  /// </summary>
  public static readonly CarouselSettings ModalProductDetail = new() {
    SlidesToShow = 3,
    Arrows = false,
    Autoplay = true,
    Responsive = new List<CarouselResponsiveSettings> {
      new() {
        Breakpoint = 1200,
        BreakpointName = "Pantalla extra grande",
        Settings = new CarouselSettings {
          SlidesToShow = 4,
          Arrows = false,
          Autoplay = true
        }
      },
      new() {
        Breakpoint = 992,
        BreakpointName = "Pantalla grande",
        Settings = new CarouselSettings {
          SlidesToShow = 3,
          Arrows = false,
          Autoplay = true
        }
      },
      new() {
        Breakpoint = 768,
        BreakpointName = "Pantalla mediana",
        Settings = new CarouselSettings {
          SlidesToShow = 3,
          Arrows = false,
          Autoplay = true
        }
      },
      new() {
        Breakpoint = 320,
        BreakpointName = "Pantalla pequeña",
        Settings = new CarouselSettings {
          Arrows = false,
          SlidesToShow = 1,
          Autoplay = true
        }
      }
    }
  };

  /// <summary>
  /// Three slides down through the 992 override, then one at 768 and at 320.
  /// </summary>
  public static readonly CarouselSettings DefaultUserReviews = new() {
    SlidesToShow = 3,
    Arrows = false,
    Autoplay = true,
    Responsive = new List<CarouselResponsiveSettings> {
      new() {
        Breakpoint = 1200,
        BreakpointName = "Pantalla extra grande",
        Settings = new CarouselSettings {
          SlidesToShow = 3,
          Arrows = false,
          Autoplay = true
        }
      },
      new() {
        Breakpoint = 992,
        BreakpointName = "Pantalla grande",
        Settings = new CarouselSettings {
          SlidesToShow = 3,
          Arrows = false,
          Autoplay = true
        }
      },
      new() {
        Breakpoint = 768,
        BreakpointName = "Pantalla mediana",
        Settings = new CarouselSettings {
          SlidesToShow = 1,
          Arrows = false,
          Autoplay = true
        }
      },
      new() {
        Breakpoint = 320,
        BreakpointName = "Pantalla pequeña",
        Settings = new CarouselSettings {
          Arrows = false,
          SlidesToShow = 1,
          Autoplay = true
        }
      }
    }
  };

  /// <summary>
  /// A single slide with an empty, non-null Responsive list, so there are no breakpoint overrides.
  /// </summary>
  public static readonly CarouselSettings BannerSlide = new() {
    SlidesToShow = 1,
    Arrows = false,
    Autoplay = true,
    Responsive = new List<CarouselResponsiveSettings>()
  };
}
