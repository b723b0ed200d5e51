/*
 * Shows a category's related categories as a row of link tags, starting with placeholder bars. On
 * initialization it listens for a category list on a message named by its own component Id. Each
 * parameter update sends RequestCategoriesTag carrying that Id and the CategoryCode. A reply on
 * the Id channel reaches SetCategories, which swaps the bars for real tags.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Models.Category;
using TelvoFen.Components.Utils;

namespace TelvoFen.Components.PartialViews.Categories;

public class CategoriesTagComponent : CategoriesTagBase, IDisposable
{
    public bool IsPlaceholder { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "category-wrap-tags " + AllCssClasses);
        builder.AddAttribute(2, "data-id", Component.Id);
        builder.AddMultipleAttributes(3, Attributes);
        // Clicks on the wrapper go to OnClick and stop propagating to enclosing elements. tabindex
        // 0 makes the wrapper focusable.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.AddEventStopPropagationAttribute(5, "onclick", true);
        builder.AddAttribute(6, "tabindex", "0");
        if (IsPlaceholder)
        {
            // One bar is drawn per entry in CategoriesModel.PLACEHOLDERS; only the entry count
            // matters.
            foreach (var _ in CategoriesModel.PLACEHOLDERS)
            {
                builder.AddMarkupContent(7, "<div class=\"category-tag-placeholder\"></div>");
            }
        }
        else
        {
            foreach (var category in Categories ?? new List<CategoriesModel>())
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "category-tag");
                builder.OpenElement(10, "a");
                builder.AddAttribute(11, "class", "mc-list-item-title " + TitleClasses);
                builder.AddAttribute(12, "href", category.UrlCategory);
                builder.AddContent(13, category.CategoryName);
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // Placeholder mode is set before subscribing, so the first render shows loading bars until
        // a reply arrives.
        IsPlaceholder = true;
        Refresh();
        MessagingCenter.Subscribe<List<CategoriesModel>>(this, Component.Id, SetCategories);
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        MessagingCenter.Send(this, "RequestCategoriesTag", new RequestCategoyParameter { CategoryCode = CategoryCode, ComponentId = Component.Id });
    }

    private void SetCategories(object sender, List<CategoriesModel> categories)
    {
        // A null list is accepted here; rendering substitutes an empty list and shows no tags.
        IsPlaceholder = false;
        Categories = categories;
        Refresh();
    }

    void IDisposable.Dispose()
    {
        MessagingCenter.Unsubscribe<CategoriesTagComponent>(this);
    }
}
