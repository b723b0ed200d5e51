/*
 * Emits a style element. Its first rule sets each theme entry as a custom property on
 * .pwa-components, and the supplied style sheets follow with #pwa-editor retargeted to that class.
 * Theme and CssStyles are plain properties, not parameters, so a holder of a reference to the
 * component calls Refresh. Refresh stores both lists, fills in the derived colour entries and
 * re-renders. SetDerivedColors changes the theme list in place before the next render reads it.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Extensions;
using TelvoFen.Shared.Components;

namespace SharedUI.Pages.Preview
{
    public class CssProperties : ComponentBase
    {
        /// <summary>
        /// Null lists render as empty, which gives a rule with no declarations and no extra styles.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "style");
            __builder.AddAttribute(1, "id", "pwa-styles");
            __builder.AddMarkupContent(2, "\r\n\r\n   .pwa-components {\r\n");
            foreach(var theme in Theme ?? new())
            {
                // Each entry becomes a line such as "\t--primary-color: value;" and is inserted as
                // raw markup without encoding.
                __builder.AddContent(3, (MarkupString)($"\t{theme.GeneratedCssVariableName}: {theme.Value};"));
            }
            __builder.AddMarkupContent(4, "    }\r\n");
            foreach(var styles in CssStyles ?? new())
            {
                // Every occurrence of #pwa-editor is replaced. A null entry yields null and adds
                // no content.
                __builder.AddContent(5, styles?.Replace("#pwa-editor", ".pwa-components"));
            }
            __builder.CloseElement();
        }

        public List<ThemeValue> Theme { get; set; }

        public List<string> CssStyles { get; set; }

        /// <summary>
        /// The caller's list objects are kept, so entries that SetDerivedColors adds or changes
        /// also show up in the list the caller passed, unless that list was null. Setting the
        /// properties directly skips the derivation and the re-render.
        /// </summary>
        public void Refresh(List<ThemeValue> theme, List<string> cssStyles)
        {
            Theme = theme;
            CssStyles = cssStyles;
            SetDerivedColors();
            StateHasChanged();
        }

        /// <summary>
        /// The four base colours are read once, before any change is made. Each derived variable
        /// then updates the first entry with its name, or is appended if there is none. Repeated
        /// calls on the same list therefore overwrite rather than duplicate: a list holding only
        /// --primary-color grows to six entries on the first call and stays at six afterwards.
        /// </summary>
        private void SetDerivedColors()
        {
            // A fresh list here lets Theme.Add below work, but the caller of Refresh never sees
            // that new list.
            Theme ??= new();
            var primaryColor = Theme?.FirstOrDefault(theme => theme.GeneratedCssVariableName == "--primary-color");
            var errorColor = Theme?.FirstOrDefault(theme => theme.GeneratedCssVariableName == "--error-color");
            var succesColor = Theme?.FirstOrDefault(theme => theme.GeneratedCssVariableName == "--success-color");
            var warningColor = Theme?.FirstOrDefault(theme => theme.GeneratedCssVariableName == "--warning-color");

            // Derived entries are written only when their base colour is present. Otherwise any
            // existing derived entries keep their old values.
            if(primaryColor is not null)
            {
                var primaryHoverColor = Theme?.FirstOrDefault(theme => theme.GeneratedCssVariableName == "--primary-color-hover");
                if(primaryHoverColor is not null)
                    primaryHoverColor.Value = primaryColor.Value.ColorScale(null, 0.2F);
                else 
                    Theme.Add(new ThemeValue("--primary-color-hover", primaryColor.Value.ColorScale(null, 0.2F)));

                var primaryColorLightValue = Theme?.FirstOrDefault(theme => theme.GeneratedCssVariableName == "--primary-color-light");
                if(primaryColorLightValue is not null)
                    primaryColorLightValue.Value = primaryColor.Value.ColorScale(0.8F, null);
                else
                    Theme.Add(new ThemeValue("--primary-color-light", primaryColor.Value.ColorScale(0.8F, null)));

                // The gradient top and the main dark colour both use ColorScale(0.1F, null), so
                // the two always end up with the same value.
                var mainGaradientColorTop = Theme?.FirstOrDefault(theme => theme.GeneratedCssVariableName == "--main-gradiant-top-color");
                if(mainGaradientColorTop is not null)
                    mainGaradientColorTop.Value = primaryColor.Value.ColorScale(0.1F, null);
                else
                    Theme.Add(new ThemeValue("--main-gradiant-top-color", primaryColor.Value.ColorScale(0.1F, null)));

                var mainDarkColor = Theme?.FirstOrDefault(theme => theme.GeneratedCssVariableName == "--main-dark-color");
                if(mainDarkColor is not null)
                    mainDarkColor.Value = primaryColor.Value.ColorScale(0.1F, null);
                else
                    Theme.Add(new ThemeValue("--main-dark-color", primaryColor.Value.ColorScale(0.1F, null)));

                var mainGaradientColorBottom = Theme?.FirstOrDefault(theme => theme.GeneratedCssVariableName == "--main-gradiant-bottom-color");
                if(mainGaradientColorBottom is not null)
                    mainGaradientColorBottom.Value = primaryColor.Value.ColorScale(null, 0.08F);
                else
                    Theme.Add(new ThemeValue("--main-gradiant-bottom-color", primaryColor.Value.ColorScale(null, 0.08F)));
            }

            // The error, success and warning hover entries all use ColorScale(null, 0.2F), the
            // same call as the primary hover.
            if(errorColor is not null)
            {
                var errorColorHover = Theme?.FirstOrDefault(theme => theme.GeneratedCssVariableName == "--error-color-hover");
                if(errorColorHover is not null) 
                    errorColorHover.Value = errorColor.Value.ColorScale(null, 0.2F);
                else 
                    Theme.Add(new ThemeValue("--error-color-hover", errorColor.Value.ColorScale(null, 0.2F)));
            }

            if(succesColor is not null) 
            {
                var successColorHover = Theme?.FirstOrDefault(theme => theme.GeneratedCssVariableName == "--success-color-hover");
                if(successColorHover is not null)
                    successColorHover.Value = succesColor.Value.ColorScale(null, 0.2F);
                else
                    Theme.Add(new ThemeValue("--success-color-hover", succesColor.Value.ColorScale(null, 0.2F)));
            }

            if(warningColor is not null)
            {
                var warningColorHover = Theme?.FirstOrDefault(theme => theme.GeneratedCssVariableName == "--warning-color-hover");
                if(warningColorHover is not null)
                    warningColorHover.Value = warningColor.Value.ColorScale(null, 0.2F);
                else
                    Theme.Add(new ThemeValue("--warning-color-hover", warningColor.Value.ColorScale(null, 0.2F)));
            }
        }
    }
}
