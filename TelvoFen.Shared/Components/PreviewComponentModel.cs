/*
 * Plain data shapes for previewing a site page built from components, with the preview model
 * gathering the page, template, theme, user, business and display settings a preview needs. A page
 * holds one root ComponentPreview whose Children form a tree, and a template holds pages, themes
 * and optional shared header and footer components. ComponentPreview converts implicitly into
 * ComponentsModel by walking that tree, so each node and its property values are copied across.
 * Theme values carry both a backend name and a generated CSS variable name.
 */
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Components;

public class PreviewComponentModel
{
    public bool IsPredefinedTemplate { get; set; }
    public Page? CurrentPage { get; set; }
    public ComponentsConfiguration ComponentsConfiguration { get; set; }
    public BusinessConfigurationViewModel BusinessConfiguration { get; set; }
    public User User { get; set; }
    public SelectedTheme SelectedTheme { get; set; }
    public ComponentPreview SelectedComponent { get; set; }
    public ComponentPreview? HeaderComponent { get; set; }
    public ComponentPreview? FooterComponent { get; set; }
    public Template? Template { get; set; }
    public object? PredefinedTemplateInfo { get; set; }
    public PwaComponentEventStream PwaComponentEventStream { get; set; }
    public string? ResourcesEndpointPath { get; set; }
}

public class BusinessConfigurationViewModel
{
    public string BusinessId { get; set; }
    public string BusinessName { get; set; }
    public string SiteUrl { get; set; }
}


public class ComponentDefinition
{
    public string Name { get; set; }
    public string Type { get; set; }
    public string GroupId { get; set; }
    public object Icon { get; set; }
    public object Description { get; set; }
    public List<ComponentProperty> ComponentProperties { get; set; }
}

public class ComponentDefinitionGroup
{
    public string Id { get; set; }
    public string Name { get; set; }
    public int SortOrder { get; set; }
}

public class ComponentProperty
{
    public string ComponentType { get; set; }
    public string Name { get; set; }
    public string ValueType { get; set; }
    public bool IsRequired { get; set; }
    public bool IsMultiLanguage { get; set; }
    public string DisplayName { get; set; }
    public string EditorType { get; set; }
    public string PropertyGroup { get; set; }
    public string PropertyOptions { get; set; }
    public object OptionsType { get; set; }
    public string Description { get; set; }
    public int SortOrder { get; set; }
    public string DefaultValue { get; set; }
}

public class ComponentsConfiguration
{
    public bool IsMobile { get; set; }
    public bool IsInteractive { get; set; }
    public int Width { get; set; }
    public bool IsOnline { get; set; }
}
public class Metadata
{
}

public class Page
{
    public string Id { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Root of the component tree for this page; deeper nodes are reached only through each node's
    /// Children list.
    /// </summary>
    public ComponentPreview RootComponent { get; set; }
    public bool IsHomePage { get; set; }
    public bool RequiresAuthorization { get; set; }
    public Metadata Metadata { get; set; }
}

public class PwaComponentEventStream
{
    public bool HasObservers { get; set; }
    public bool IsDisposed { get; set; }
}

public class ComponentPreview
{
    public string Id { get; set; }
    public string ParentId { get; set; }
    public string CssClass { get; set; }
    public string CssCode { get; set; }
    public string Animation { get; set; }
    public string Type { get; set; }
    public bool IsVisible { get; set; }
    public Dictionary<string, string> CssProperties { get; set; }
    public string CssStyleSheet { get; set; }
    public List<ComponentPreview> Children { get; set; }
    /// <summary>
    /// Starts as an empty list and, being init-only, can be replaced only in an object initializer,
    /// so readers need not check for null unless an initializer assigns null.
    /// </summary>
    public List<ComponentPropertyValueDto> Properties { get; init; } = new();

    /// <summary>
    /// Copies Animation, CssClass, Id, IsVisible, ParentId and Type, then converts each child
    /// through this same operator, so a whole subtree is converted recursively. A null or empty
    /// Children list becomes a new empty list, while a null Properties list stays null because of
    /// the null-conditional Select. CssCode, CssProperties and CssStyleSheet are not copied.
    /// </summary>
    public static implicit operator ComponentsModel(ComponentPreview componentPreview)
    {
        return new ComponentsModel
        {
            Animation = componentPreview.Animation,
            Children = componentPreview.Children?.Count > 0 ? componentPreview.Children.Select(
                c => (ComponentsModel)c).ToList() : new(),
            CssClass = componentPreview.CssClass,
            Id = componentPreview.Id,
            IsVisible = componentPreview.IsVisible,
            ParentId = componentPreview.ParentId,
            Type = componentPreview.Type,
            Properties = componentPreview.Properties?.Select(p => new TelvoFen.Components.Models.Component.ComponentPropertyModel
            {
                PropertyName = p.PropertyName,
                Value = p.Value,
                ValueType = p.ValueType
            }).ToList()
        };
    }

}

public class ComponentPropertyValueDto
{
    public string PropertyName { get; set; }
    public string Value { get; set; }
    public string ValueType { get; set; }
}

/// <summary>
/// Has the same members as Theme but is a separate type, and no conversion between the two is
/// defined.
/// </summary>
public class SelectedTheme
{
    public string Type { get; set; }
    public List<ThemeValue> Values { get; set; }
    public Dictionary<string, string> Colors { get; set; }
}

public class Template
{
    public string Id { get; set; }
    public string Name { get; set; }
    public List<Page> Pages { get; set; }
    public List<Theme> Themes { get; set; }
    public ComponentPreview? FooterComponent { get; set; }
    public ComponentPreview? HeaderComponent { get; set; }
}

public class Theme
{
    public string Type { get; set; }
    public List<ThemeValue> Values { get; set; }
    public Dictionary<string, string> Colors { get; set; }
}

public class User
{
    public string Name { get; set; }
    public object FullName { get; set; }
    public bool IsAuthenticated { get; set; }
    public bool IsMobile { get; set; }
}

public class ThemeValue
{
    /// <summary>
    /// To store name used in backend to generate CSS classes/variable
    /// </summary>
    public string Name { get; set; }

    public string ValueType { get; set; }
    public string Value { get; set; }
    public string CssVariableName { get; set; }

    /// <summary>
    /// To store name of CSS variable generated dinamically used in frontend
    /// </summary>
    public string GeneratedCssVariableName { get; set; }

    /// <summary>
    /// Sets only GeneratedCssVariableName and Value; Name, ValueType and CssVariableName stay null.
    /// </summary>
    public ThemeValue(string generatedCssVariableName, string value) =>
        (GeneratedCssVariableName, Value) = (generatedCssVariableName, value);

    /// <summary>
    /// Declaring the two-argument constructor removes the implicit parameterless one, so this empty
    /// constructor keeps new ThemeValue() and object initializers available.
    /// </summary>
    public ThemeValue()
    {
    }
}
