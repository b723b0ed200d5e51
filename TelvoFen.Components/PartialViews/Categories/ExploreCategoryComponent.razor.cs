/*
 * Renders the explore-categories section: a heading with Title, a grid of category figures, and an
 * optional see-all link. Each figure links to its category and holds a lazily loaded image and an
 * optional caption. Loading state and data come from ExploreCategoryBase. The grid shows
 * TotalCategories skeletons until SetCategories runs, then up to TotalCategories real entries.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.ElementProperties;
using TelvoFen.Components.Models.Category;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Utils;

namespace TelvoFen.Components.PartialViews.Categories;

public class ExploreCategoryComponent : ExploreCategoryBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "data-id", Component?.Id);
        builder.AddAttribute(2, "class", ClassContent);
        // ClassContent joins Background and AllCssClasses. Attributes come after class here, so a
        // class key in Attributes replaces it.
        builder.AddMultipleAttributes(3, Attributes);

        builder.OpenElement(4, "h1");
        // HorizontalAlignCssClass aligns only the heading text; image alignment uses
        // AlignImageClass below.
        builder.AddAttribute(5, "class", "mc-label mc-label-title " + HorizontalAlignCssClass);
        builder.AddContent(6, Title);
        builder.CloseElement();
        builder.AddMarkupContent(7, "\r\n\r\n    ");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "tree-category-grid  gap-" + Gap.ToString());
        if (Placeholder)
        {
            // Sequence numbers repeat on every iteration, as the renderer expects for looped
            // content. A TotalCategories of 0 renders no skeletons.
            for (int index = 0; index < TotalCategories; index++)
            {
                builder.OpenElement(10, "figure");
                builder.AddAttribute(11, "class", "placeholder-category-explore br-x" + RoundedImage.ToString());
                builder.AddMarkupContent(12, "<div class=\"card__image loading mc-image mc-image-medium\"></div>");
                builder.CloseElement();
            }
        }
        else
        {
            // Take limits the output. For example, 8 categories with TotalCategories 5 render five
            // figures.
            foreach (var category in Categories.Take(TotalCategories))
            {
                builder.OpenElement(13, "figure");
                builder.OpenElement(14, "a");
                builder.AddAttribute(15, "href", category.UrlCategory);
                builder.AddAttribute(16, "aria-label", category.CategoryName);

                builder.OpenElement(17, "div");
                // Unlike the card view, AllCssClasses is applied to each image container as well
                // as to the section through ClassContent.
                builder.AddAttribute(18, "class", "image-container category-image " + AllCssClasses + " radius-x" + RoundedImage.ToString());
                builder.OpenElement(19, "picture");
                builder.AddAttribute(20, "class", "picture-image-component " + AlignImageClass);
                builder.OpenComponent<LazyLoadImage>(21);
                builder.AddComponentParameter(22, "Src", category.UrlImage);
                builder.AddComponentParameter(23, "Alt", category.CategoryName);
                builder.AddComponentParameter(24, "Class", ClassNames);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                // Without ShowCategoryName, the link's aria-label is the only text naming the
                // category.
                if (ShowCategoryName)
                {
                    builder.OpenElement(25, "figcaption");
                    builder.OpenElement(26, "label");
                    builder.AddAttribute(27, "class", "mc-label mc-label-card-name-md mc-label-center");
                    builder.AddContent(28, category.CategoryName);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // The see-all block sits inside the grid div, so it is a grid child carrying mc-col-12. It
        // renders whenever SeeAllCategoriesTitle is non-empty, including in placeholder mode.
        if (!string.IsNullOrEmpty(SeeAllCategoriesTitle))
        {
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "mc-col-12");
            builder.AddMarkupContent(31, "<span class=\"mc-divider\"></span>\r\n                ");
            builder.OpenElement(32, "a");
            builder.AddAttribute(33, "class", "mc-list-item home-see-all-category");
            builder.AddAttribute(34, "href", UrlAllCategories);
            builder.OpenElement(35, "label");
            builder.AddContent(36, SeeAllCategoriesTitle);
            builder.CloseElement();
            builder.AddMarkupContent(37, "\r\n                    <span class=\"fa fa-chevron-right\"></span>");
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }
}
