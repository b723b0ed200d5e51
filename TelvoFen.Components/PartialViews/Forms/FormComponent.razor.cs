/*
 * Embeds an externally hosted form in an iframe. The iframe address is built once, on
 * initialization, from the cascaded business configuration and the form code. Without a
 * configuration the address stays empty and nothing is rendered. After each render a script
 * resizes the captured iframe.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.PartialViews.Forms
{
    public class FormComponent : FormComponentBase
    {
        #region Internal properties

        [Inject]
        private IJSRuntime _jsRuntime { get; set; }

        private string Url { get; set; }

        [CascadingParameter]
        private IBusinessConfiguration BusinessConfiguration { get; set; }

        ElementReference iFrame { get; set; }
        #endregion

        #region Render

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // An empty Url means no business configuration was cascaded, so no element is
            // produced.
            if (string.IsNullOrEmpty(Url))
                return;

            builder.OpenElement(0, "iframe");
            builder.AddAttribute(1, "src", Url);
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            builder.AddEventStopPropagationAttribute(3, "onclick", true);
            builder.AddAttribute(4, "tabindex", "0");
            builder.AddAttribute(5, "data-id", Component.Id);
            builder.AddAttribute(6, "data-title", DraggableComponentTitle);
            builder.AddAttribute(7, "class", $"form-component {AllCssClasses}");
            builder.AddMultipleAttributes(8, Attributes);
            // The captured reference is the one OnAfterRenderAsync passes to the script.
            builder.AddElementReferenceCapture(9, reference => iFrame = reference);
            builder.CloseElement();
        }

        #endregion

        #region Private methods

        protected override void OnInitialized()
        {
            // Url is computed only here, so a FormCode changed after initialization is not
            // reflected.
            if(BusinessConfiguration is not null)
                Url = $"https://forms.example/attachs/{BusinessConfiguration.BusinessId}?redirectTo=%2Fforms%2Fes%2F{BusinessConfiguration.BusinessId}%2F{FormCode}%2FNOHEADER&style={BusinessConfiguration.SiteUrl}/api/style.css?v=31.1";

            base.OnInitialized();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            // Runs after every render, not only the first, so the iframe is resized each time the
            // component updates.
            await JSRuntimeExtensions.InvokeVoidAsync(_jsRuntime, "form.resize", iFrame);
        }
        #endregion
    }
}
