/*
 * Renders the loaded category tree as links, one per top-level entry, each with an image and a
 * name. Before the data arrives, or while it is null, only the empty container is rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Utils;

namespace SharedUI.TorroZaComponents.Categories
{
    public class CategoryComponent : BaseCategoryComponent
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "categories-container");

            foreach (var category in categoryTreeModels ?? new List<TreeCategoryModel>())
            {
                // The same sequence numbers are reused on every pass, as Blazor expects for
                // elements emitted in a loop.
                builder.OpenElement(2, "a");
                builder.AddAttribute(3, "class", "category-container");
                // Each link uses the category's code in the catalog route, and the remaining route
                // segments are the same fixed values for every category.
                builder.AddAttribute(4, "href", $"/Catalog/Category/Catalog/{category.CategoryCode}/ALLBRANDS/0/0/0/1");

                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "category-image-container");
                builder.OpenElement(7, "img");
                builder.AddAttribute(8, "class", "category-image");
                builder.AddAttribute(9, "src", category.ImageFileName.GetUrlImage());
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "category-name-container");
                builder.OpenElement(12, "h4");
                builder.AddContent(13, category.CategoryName);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
