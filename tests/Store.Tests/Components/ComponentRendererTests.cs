/*
 * Renders ComponentRenderer with bUnit from CMS component models whose Type holds a full type
 * name, and checks which Blazor component that name draws. A category grid is shown with
 * placeholders until its data arrives over the messaging center. Names that resolve to no
 * component render nothing. The constructor registers the messaging center as a singleton, so the
 * test's Send and the rendered component share one instance.
 */
using Microsoft.Extensions.DependencyInjection;
using TelvoFen.Components.Models.Category;
using TelvoFen.Components.Models.Component;
using TelvoFen.Components.PartialViews.Text;
using TelvoFen.Components.Shared;
using TelvoFen.Components.Utils;

namespace Store.Tests.Components;

public class ComponentRendererTests : BunitContext
{
    public ComponentRendererTests()
    {
        Services.AddSingleton<IMessagingCenter, MessagingCenter>();
        Services.AddTransient<AdaptivePropertiesListener>();
    }

    private IRenderedComponent<ComponentRenderer> Render(string type)
    {
        var component = new PropertyComponentModel { Id = "c1", Type = type, IsVisible = true };
        component.SetValueAs("Text", "Fresh eggs", false);
        return Render<ComponentRenderer>(p => p.Add(c => c.Component, component));
    }

    [Fact]
    public void A_cms_type_name_renders_the_component_it_names()
    {
        var rendered = Render("TelvoFen.Components.PartialViews.Text.TextComponent");

        Assert.Single(rendered.FindComponents<TextComponent>());
        Assert.Contains("Fresh eggs", rendered.Markup);
    }

    [Fact]
    public void A_category_grid_left_at_zero_categories_shows_the_default_six()
    {
        var component = new PropertyComponentModel { Id = "c1", Type = "TelvoFen.Components.PartialViews.Categories.ExploreCategoryComponent", IsVisible = true };
        component.SetValueAs("TotalCategories", 0, false);
        var rendered = Render<ComponentRenderer>(p => p.Add(c => c.Component, component));
        Assert.Equal(6, rendered.FindAll("figure").Count); // placeholders, until the categories come

        // The message is keyed by the component's Id, "c1", and carries eight categories.
        Services.GetRequiredService<IMessagingCenter>().Send<object, List<CategoriesModel>>(this, "c1", Enumerable.Range(1, 8).Select(i => new CategoriesModel { CategoryName = "C" + i }).ToList());

        // Only six linked figures appear from eight categories, because a zero TotalCategories
        // keeps the default count of six. WaitForAssertion retries across renders, since the
        // message updates the component after the first render.
        rendered.WaitForAssertion(() => Assert.Equal(6, rendered.FindAll("figure a").Count));
    }

    [Theory]
    [InlineData("TelvoFen.Components.PartialViews.Categories.CategoriesComponent")]
    [InlineData("TelvoFen.Components.Models.Component.PropertyComponentModel")]
    public void An_unknown_name_or_a_type_that_is_no_component_renders_nothing(string type)
    {
        // The first name resolves to nothing and the second to a model class that is not a
        // component; both must give empty markup rather than throw.
        Assert.Equal(string.Empty, Render(type).Markup.Trim());
    }
}
