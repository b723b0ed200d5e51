/*
 * Renders a titled card that lists categories as TreeCategoryItem children, or loading bars while
 * placeholder items are present. It subscribes to a message named by its component Id. Each
 * parameter update sends RequestTreeCategories with that Id and the CategoryCode. The reply
 * arrives in SetCategories, which stores the list and calls Refresh.
 */
using TelvoFen.Components.Models.Category;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Utils;

namespace TelvoFen.Components.PartialViews.Categories;

public class CategoryTreeComponent : CategoryTreeBase, IDisposable
{

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "data-id", Component?.Id);
        builder.AddAttribute(2, "class", "mc-card mc-category-tree " + Classes);
        builder.AddMultipleAttributes(3, Attributes);
        // If any item is a placeholder, the whole list renders as loading bars, one per item, with
        // no title. A null Categories counts as having no placeholders and renders only the title.
        if (Categories?.Any(c => c.Placeholder) ?? false)
        {
            foreach (var _ in Categories)
            {
                builder.AddMarkupContent(4, "<div class=\"card__name loading\"></div>");
            }
        }
        else
        {
            builder.OpenElement(5, "h2");
            builder.AddAttribute(6, "class", "title-category-tree " + TitleClasses);
            builder.AddContent(7, Title);
            builder.CloseElement();
            foreach (var category in Categories ?? new List<CategoryTreeItemModel>())
            {
                builder.OpenComponent<TreeCategoryItem>(8);
                builder.AddComponentParameter(9, "Category", category);
                // Collapsed is passed as its own parameter alongside the item that also carries
                // it.
                builder.AddComponentParameter(10, "Collapsed", category.Collapsed);
                builder.CloseComponent();
            }
        }
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        MessagingCenter.Subscribe<object, List<CategoryTreeItemModel>>(this, Component.Id, SetCategories);
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        MessagingCenter.Send(this, "RequestTreeCategories", new RequestCategoyParameter { ComponentId = Component.Id, CategoryCode = CategoryCode });
    }


    private void SetCategories(object sender, List<CategoryTreeItemModel> categories)
    {
        // A non-empty reply is used as is. An empty or null reply becomes six placeholder items
        // with images when Configuration.ShowPlaceholders is on, and an empty list otherwise.
        Categories = (categories?.Count ?? 0) != 0 ? categories : Configuration.ShowPlaceholders ? CategoryTreeItemModel.GetPlaceholdersWithImage(6) : new();
        Refresh();
    }

    void IDisposable.Dispose()
    {
        MessagingCenter.Unsubscribe<CategoryTreeComponent>(this);
    }
}
