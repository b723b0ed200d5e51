/*
 * Renders the category side panel: a header with a close button, followed by either loading
 * placeholders or one tree item per category. The parent supplies the category list and the close
 * callback, and the button forwards clicks to that callback. Placeholders show whenever the list
 * is null or empty, so the panel switches to real items as soon as the parent passes a non-empty
 * list.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Category;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.PartialViews.Categories;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using System.Collections.Generic;

namespace SharedUI.Shared.Controls;

public class SectionCategory : ComponentBase
{
    #region Reference Values

    [Parameter]
    public List<TreeCategoryModel> Categories { get; set; }
    [Parameter]
    public EventCallback ClosePanelCategory { get; set; }
    [Parameter]
    public EventCallback<CategoryTreeItemModel> ClickCategory { get; set; }
    [Parameter]
    public bool OverrideClickCategory { get; set; }
    [Parameter]
    public bool DisabledPopup { get; set; }
    [Parameter]
    public string CategoryCodeSelected { get; set; }

    [Inject] private IJSRuntime _jsRuntime { get; set; }
    [Inject] IBusinessSettings _businessSettings { get; set; }

    #endregion

    #region Internal Methods

    /// <summary>
    /// The callback's task is not awaited, so the panel does not wait for the parent's handler. A
    /// callback that was never set does nothing.
    /// </summary>
    public void ClosePanel()
    {
        ClosePanelCategory.InvokeAsync();
    }

    #endregion

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // DisabledPopup adds not-popup; otherwise the class string is " sticky-sync-header", with
        // a leading space.
        var sectionClass = (DisabledPopup ? "not-popup" : string.Empty) + " sticky-sync-header";

        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", sectionClass);

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "nav-category-header pe-5 p-3 gap-4 d-flex align-items-center justify-content-between");
        builder.AddMarkupContent(4, "<h2 class=\"main-color m-0 fs-5\"><strong>Categorías</strong></h2>\r\n        ");
        builder.OpenElement(5, "button");
        builder.AddAttribute(6, "class", "btn close-panel-category");
        builder.AddAttribute(7, "type", "button");
        // Creating the callback with this as receiver makes the panel re-render after the click is
        // handled.
        builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClosePanel));
        builder.OpenComponent<PhosphorIcon>(9);
        builder.AddComponentParameter(10, "IconName", PhosphorIconNames.X);
        builder.AddComponentParameter(11, "Weight", IconWeight.Bold);
        builder.AddComponentParameter(12, "CssClass", "ph-md align-middle");
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Null and empty lists both take the placeholder branch.
        if ((Categories?.Count ?? 0) == 0)
        {
            // The loop runs 16 times (0 through 15 inclusive), each time emitting the same markup
            // block with the same sequence number.
            for (var placeholder = 0; placeholder <= 15; placeholder++)
            {
                builder.AddMarkupContent(13, "<div class=\"card__category-content\"><div class=\"card__category_name loading\"></div></div>");
            }
        }
        else
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "nav-category-body");
            foreach (var category in Categories)
            {
                builder.OpenComponent<TreeCategoryItem>(16);
                // The explicit cast depends on a conversion from TreeCategoryModel to
                // CategoryTreeItemModel that is defined outside this component.
                builder.AddComponentParameter(17, "Category", (CategoryTreeItemModel)category);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
