using Microsoft.Extensions.DependencyInjection;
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

    [Theory]
    [InlineData("TelvoFen.Components.PartialViews.Categories.CategoriesComponent")]
    [InlineData("TelvoFen.Components.Models.Component.PropertyComponentModel")]
    public void An_unknown_name_or_a_type_that_is_no_component_renders_nothing(string type)
    {
        Assert.Equal(string.Empty, Render(type).Markup.Trim());
    }
}
