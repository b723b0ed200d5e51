/*
 * Provides shared state and data loading for the explore and card category views. OnInitialized
 * enters placeholder mode and subscribes to a message named by the component Id. Every
 * OnParametersSet sends RequestExploreCategories with that Id and CategoryCode. The reply reaches
 * SetCategories, which leaves placeholder mode and stores the list. The computed properties turn
 * the fit, stretch and alignment settings into CSS class strings for the renderers.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.ElementProperties;
using TelvoFen.Components.Enum;
using TelvoFen.Components.Models.Category;
using TelvoFen.Components.Utils;

namespace TelvoFen.Components.PartialViews.Categories;

public class ExploreCategoryBase : CategoryModel, ITextHorizontalAlignmentElement, ICategoryCardSettings, IDisposable
{
    protected bool Placeholder { get; set; }
    public string ClassContent => $"{Background} {AllCssClasses}";

    public string FitImageClass => GetFitClassName();
    public string StretchImageClass => GetStretchImageClassName();
    /// <summary>
    /// Trim strips only the ends. For example, Width with no stretch gives "ajust-width", while
    /// Height with Cover keeps inner spaces, which class lists ignore.
    /// </summary>
    public string ClassNames => $"{FitImageClass} {StretchImageClass} ".Trim();

    public string AlignImageClass => $"{VerticalAlignClass} {HorizontalAlignClass}".Trim();

    public string VerticalAlignClass => GetVerticalAlignClass();

    public string HorizontalAlignClass => GetHorizontalAlignClass();


    protected override void OnInitialized()
    {
        base.OnInitialized();
        Placeholder = true;
        Refresh();
        MessagingCenter.Subscribe<List<CategoriesModel>>(this, Component.Id, SetCategories);
    }


    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        MessagingCenter.Send(this, "RequestExploreCategories", new RequestCategoyParameter { CategoryCode = CategoryCode, ComponentId = Component?.Id });
        // Queues a re-render on the renderer's dispatcher after the request is sent.
        InvokeAsync(StateHasChanged);
    }

    private void SetCategories(object sender, List<CategoriesModel> categories)
    {
        Placeholder = false;
        // Empty or null replies become placeholders when ShowPlaceholders is on, counted by
        // TotalCategories, or 6 when that is 0; TotalCategories 4 gives four. Otherwise the list
        // is empty.
        Categories = (categories?.Count ?? 0) != 0 ? categories : Configuration.ShowPlaceholders ? CategoriesModel.GetPlaceholdersWithImage(TotalCategories == 0 ? 6 : TotalCategories) : new();
        Refresh();
    }

    void IDisposable.Dispose()
    {
        MessagingCenter.Unsubscribe<ExploreCategoryBase>(this);
    }

    private string GetFitClassName()
    {
        // Unmatched values fall back to "ajust-auto". The stretch and alignment lookups below fall
        // back to an empty string.
        return FitImage switch
        {
            FitImage.Width => "ajust-width",
            FitImage.Height => "ajust-height ",
            _ => "ajust-auto",
        };
    }

    private string GetStretchImageClassName()
    {
        return Stretch switch
        {
            StretchImage.Contain => "stretch-contain",
            StretchImage.Cover => "stretch-cover ",
            _ => string.Empty,
        };
    }

    private string GetVerticalAlignClass()
    {
        return VerticalAlign switch
        {
            VerticalAligns.Top => "image-valign-top",
            VerticalAligns.Center => "image-valign-center",
            VerticalAligns.Bottom => "image-valign-bottom",
            _ => string.Empty,
        };
    }

    private string GetHorizontalAlignClass()
    {
        return HorizontalAlign switch
        {
            HorizontalAligns.Right => "image-halign-right",
            HorizontalAligns.Center => "image-halign-center",
            HorizontalAligns.Left => "image-halign-left",
            _ => string.Empty,
        };
    }

}
