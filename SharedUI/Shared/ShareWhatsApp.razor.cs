/*
 * Renders a WhatsApp button that opens a product share panel showing the given Image and Title,
 * with a link to WhatsApp Web that carries Url. The panel markup is passed as ChildContent to an
 * OffPageRenderer, and that renderer is captured by reference so Toggle can ask it to refresh its
 * content after visibility changes. Show and Hide both go through Toggle, which sets the flag,
 * queues a re-render and calls RefreshContent. Clicking the backdrop hides the panel again.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Shared.Services;
using SharedUI.Shared.Controls;

namespace SharedUI.Shared
{
    public class ShareWhatsApp : ComponentBase, IDisposable
    {
        private OffPageRenderer RenderModal { get; set; }
        private bool IsVisible { get; set; }
        /// <summary>
        /// Maps the flag to one of two CSS classes on the panel root. The panel stays in the markup
        /// in both states, and the class alone decides whether it appears.
        /// </summary>
        private string VisibleClass
        {
            get
            {
                if (!IsVisible)
                {
                    return "hide-w-panel";
                }
                return "show-w-panel";
            }
        }

        [Parameter] public string Title { get; set; }
        [Parameter] public string Image { get; set; }
        [Parameter] public string Url { get; set; }

        [Inject]
        private TelvoFen.Shared.Services.IMcToast McToast { get; set; }

        [Inject]
        private Microsoft.AspNetCore.Components.NavigationManager NavigationManager { get; set; }

        [Inject]
        private TelvoFen.Shared.Services.IClipboardService ClipboardService { get; set; }

        [CascadingParameter] public SharedUI.Shared.Controls.CascadingModal Modal { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Show));
            builder.AddAttribute(2, "class", "button-action");
            builder.OpenComponent<PhosphorIcon>(3);
            builder.AddComponentParameter(4, "IconName", PhosphorIconNames.WhatsappLogo);
            builder.AddComponentParameter(5, "Weight", IconWeight.Fill);
            builder.AddComponentParameter(6, "CssClass", "ph-lg whatsapp-color");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(7, "\r\n\r\n");

            builder.OpenComponent<OffPageRenderer>(8);
            // Visibility reaches OffPageRenderer as this parameter and reaches the panel as the
            // class from VisibleClass, so both see the same state.
            builder.AddComponentParameter(9, "IsVisible", IsVisible);
            // RenderPanel is passed as a method group, so it runs each time OffPageRenderer
            // renders its child content and reads the current Title, Image, Url and VisibleClass
            // at that moment.
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)RenderPanel);
            // RenderModal stays null until the first render has completed, which is why Toggle
            // calls RefreshContent through the null-conditional operator.
            builder.AddComponentReferenceCapture(11, component => RenderModal = (OffPageRenderer)component);
            builder.CloseComponent();
        }

        private void RenderPanel(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "whatsapp-share " + VisibleClass);

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "whatsapp-share-backdrop");
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Hide));
            builder.CloseElement();
            builder.AddMarkupContent(5, "\r\n\r\n        ");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "social-share-mobile-modal-body");
            builder.AddMarkupContent(8, "<label class=\"title-panel p-2 fw-bold text-x18\">Comparte este producto</label>\r\n\r\n            ");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "product-content");
            builder.OpenComponent<TelvoFen.Components.Shared.Controls.LazyLoadImage>(11);
            builder.AddComponentParameter(12, "Src", Image);
            builder.AddComponentParameter(13, "Alt", Title);
            builder.AddComponentParameter(14, "Class", "img-product");
            builder.CloseComponent();
            builder.AddMarkupContent(15, "\r\n                ");
            builder.OpenElement(16, "label");
            builder.AddAttribute(17, "class", "title-share");
            builder.AddContent(18, Title);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(19, "\r\n\r\n            ");

            builder.OpenElement(20, "a");
            // Url is appended exactly as given, with no escaping here, so the parent must pass a
            // value that is already fit for a query string.
            builder.AddAttribute(21, "href", "https://web.whatsapp.com/send?text=" + Url);
            builder.AddAttribute(22, "target", "_blank");
            builder.AddAttribute(23, "class", "mc-btn mc-btn-primary btn-share align-self-center");
            builder.AddAttribute(24, "aria-label", "Compartir por Whastapp");
            builder.AddContent(25, "Compartir");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Navigation only triggers a re-render and does not change IsVisible, so an open panel
            // stays open across a location change.
            NavigationManager.LocationChanged += NavigationManager_LocationChanged;
        }
        public void NavigationManager_LocationChanged(object sender, EventArgs e)
        {
            StateHasChanged();
        }
        public void Toggle(bool show)
        {
            IsVisible = show;
            // InvokeAsync queues the render on the renderer's dispatcher, so Toggle can also be
            // called from outside Blazor's event handling. The task is not awaited, so
            // RefreshContent runs right after the render has been queued.
            InvokeAsync(StateHasChanged);
            RenderModal?.RefreshContent();
        }
        public void Show()
        {
            Toggle(true);
        }
        public void Hide()
        {
            Toggle(false);
        }
        public void Dispose()
        {
            NavigationManager.LocationChanged -= NavigationManager_LocationChanged;
        }
    }
}
