/*
 * Renders a grid of category cards. Each card is a figure holding a link to the category, a lazily
 * loaded image, and an optional name label followed by a right caret icon. The state comes from
 * ExploreCategoryBase. While Placeholder is true the grid shows TotalCategories loading skeletons.
 * Once SetCategories has run, it shows up to TotalCategories entries from Categories. The image
 * fit, stretch and alignment classes are derived from the base's settings.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.ElementProperties;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Category;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Components.Utils;
using System.Linq;

namespace TelvoFen.Components.PartialViews.Categories;

public class CardCategoryComponent : ExploreCategoryBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "data-id", Component?.Id);
        builder.AddMultipleAttributes(2, Attributes);
        // The renderer keeps the value added last, so this explicit class replaces any class key
        // passed in through Attributes. Here AllCssClasses goes on the outer section rather than
        // on the image containers.
        builder.AddAttribute(3, "class", "card-category-component " + AllCssClasses + " ");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "tree-category-grid gap-" + Gap.ToString());
        if (Placeholder)
        {
            // Sequence numbers stay fixed to their source position even inside loops, which the
            // renderer's diffing expects. A TotalCategories of 0 emits no skeletons.
            for (int index = 0; index < TotalCategories; index++)
            {
                builder.OpenElement(6, "figure");
                builder.AddAttribute(7, "class", "placeholder-category-explore br-x" + RoundedImage.ToString());
                builder.AddMarkupContent(8, "<div class=\"card__image loading mc-image mc-image-medium\"></div>");
                builder.CloseElement();
            }
        }
        else
        {
            // Take caps the output. For example, with 10 categories and TotalCategories 4, only
            // the first four cards render, and a shorter list renders everything it has.
            foreach (var category in Categories.Take(TotalCategories))
            {
                builder.OpenElement(9, "figure");
                builder.OpenElement(10, "a");
                builder.AddAttribute(11, "href", category.UrlCategory);
                builder.AddAttribute(12, "aria-label", category.CategoryName);

                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "image-container category-image radius-x" + RoundedImage.ToString());
                builder.OpenElement(15, "picture");
                builder.AddAttribute(16, "class", "picture-image-component " + AlignImageClass);
                builder.OpenComponent<LazyLoadImage>(17);
                builder.AddComponentParameter(18, "Src", category.UrlImage);
                builder.AddComponentParameter(19, "Alt", category.CategoryName);
                builder.AddComponentParameter(20, "Class", ClassNames);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(21, "\r\n\r\n                        ");

                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "category-description-wrap");
                if (ShowCategoryName)
                {
                    builder.OpenElement(24, "label");
                    builder.AddContent(25, category.CategoryName);
                    builder.CloseElement();
                }
                // The caret icon renders whether or not the name label is shown.
                builder.OpenComponent<PhosphorIcon>(26);
                builder.AddComponentParameter(27, "IconName", PhosphorIconNames.CaretRight);
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }
        }
        builder.CloseElement();

        builder.CloseElement();
    }
}
