/*
 * Renders a full-screen share panel in which every link carries the current page address, escaped
 * once per render from NavigationManager. Visibility is a private flag driven from outside through
 * the injected IShareLink's OnToggle event, which sets the flag and re-renders. Clicking the panel
 * or its close button hides it again. Navigation only triggers a re-render, so every link is
 * rebuilt with the new address while the panel keeps its current visibility. The copy entry writes
 * the unescaped address to the clipboard and then shows a localized success toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Shared.Services;
using System;
namespace SharedUI.Shared
{
    public class Share : ComponentBase, IDisposable
    { 
        /// <summary>
        /// Starts false, so the panel is present in the markup but hidden until OnToggle or Show
        /// sets it; hiding uses an inline display:none rather than removing the element.
        /// </summary>
        private bool IsVisible { get; set; }

        [Inject]
        private TelvoFen.Components.Services.ILocalizationService _localizationService { get; set; }

        [Inject]
        private IShareLink ShareLink { get; set; }


        [Inject]
        private TelvoFen.Shared.Services.IMcToast McToast { get; set; }

        [Inject]
        private Microsoft.AspNetCore.Components.NavigationManager NavigationManager { get; set; }

        [Inject]
        private TelvoFen.Shared.Services.IClipboardService ClipboardService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var pageUrl = Uri.EscapeDataString(NavigationManager.Uri);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "social-share-mobile-modal");
            builder.AddAttribute(2, "style", IsVisible ? string.Empty : "display:none;");
            // Hide is bound on the outer div, so a click anywhere inside the panel, including on a
            // share item, bubbles up and closes it after that item's own handler has run. The
            // close button reaches Hide twice, which leaves the flag false either way.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Hide));

            builder.OpenElement(4, "button");
            builder.AddAttribute(5, "class", "_close");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Hide));
            builder.AddAttribute(7, "aria-label", "Cerrar");
            builder.AddMarkupContent(8, "<span class=\"fa fa-times\"></span>");
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n    ");

            builder.OpenElement(10, "ul");
            builder.AddAttribute(11, "class", "social-share-mobile-modal-body");

            builder.OpenElement(12, "li");
            builder.OpenElement(13, "a");
            builder.AddAttribute(14, "class", "share-item");
            builder.AddAttribute(15, "href", "sms:?body=" + pageUrl);
            builder.AddAttribute(16, "aria-label", "Enviar por mensaje de texto");
            RenderIcon(builder, 17, PhosphorIconNames.ChatText);
            builder.AddMarkupContent(18, "\r\n                ");
            builder.OpenElement(19, "span");
            builder.AddContent(20, _localizationService.GetString("TextMessage"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(21, "\r\n        ");

            builder.OpenElement(22, "li");
            builder.OpenElement(23, "a");
            builder.AddAttribute(24, "class", "share-item");
            builder.AddAttribute(25, "href", "mailto:?body=" + pageUrl);
            RenderIcon(builder, 26, PhosphorIconNames.Envelope);
            builder.AddMarkupContent(27, "\r\n                ");
            builder.OpenElement(28, "span");
            builder.AddContent(29, _localizationService.GetString("Email"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(30, "\r\n        ");

            builder.OpenElement(31, "li");
            builder.OpenElement(32, "button");
            builder.AddAttribute(33, "class", "share-item");
            // The Facebook and Twitter items get their onclick as a plain string, so it is emitted
            // as an inline JavaScript attribute that calls the page-level popWin function rather
            // than a .NET callback.
            builder.AddAttribute(34, "onclick", "popWin('https://www.facebook.com/sharer/sharer.php?u=" + pageUrl + "', 'facebook')");
            builder.AddAttribute(35, "aria-label", "Compartir en Facebook");
            RenderIcon(builder, 36, PhosphorIconNames.FacebookLogo);
            builder.AddMarkupContent(37, "\r\n                ");
            builder.AddMarkupContent(38, "<span>Facebook</span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(39, "\r\n        ");

            builder.OpenElement(40, "li");
            builder.OpenElement(41, "button");
            builder.AddAttribute(42, "class", "share-item");
            builder.AddAttribute(43, "onclick", "popWin('https://twitter.com/intent/tweet?text=" + pageUrl + "', 'twitter')");
            builder.AddAttribute(44, "aria-label", "Compartir en Twitter");
            RenderIcon(builder, 45, PhosphorIconNames.TwitterLogo);
            builder.AddMarkupContent(46, "\r\n                ");
            builder.AddMarkupContent(47, "<span>Twitter</span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(48, "\r\n        ");

            builder.OpenElement(49, "li");
            builder.OpenElement(50, "a");
            builder.AddAttribute(51, "class", "share-item");
            // The WhatsApp link opens in a new tab, and rel noreferrer keeps this page's address
            // out of the request's referrer.
            builder.AddAttribute(52, "href", "https://api.whatsapp.com/send?text=" + pageUrl);
            builder.AddAttribute(53, "target", "_blank");
            builder.AddAttribute(54, "rel", "noreferrer");
            builder.AddAttribute(55, "aria-label", "Compartir en WhatsApp");
            RenderIcon(builder, 56, PhosphorIconNames.WhatsappLogo);
            builder.AddMarkupContent(57, "\r\n                ");
            builder.AddMarkupContent(58, "<span>Whatsapp</span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(59, "\r\n\r\n        ");

            builder.OpenElement(60, "li");
            // The copy handler sits on the li, not on the button, so a click anywhere on the list
            // item copies. It passes the raw NavigationManager.Uri, so the clipboard gets the
            // readable address rather than the escaped form used in the links.
            builder.AddAttribute(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Copy(NavigationManager.Uri)));
            builder.OpenElement(62, "button");
            builder.AddAttribute(63, "class", "share-item");
            builder.AddAttribute(64, "aria-label", "Copiar");
            RenderIcon(builder, 65, PhosphorIconNames.Copy);
            builder.AddMarkupContent(66, "\r\n                ");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "captions");
            builder.OpenElement(69, "span");
            builder.AddAttribute(70, "class", "_title");
            builder.AddContent(71, _localizationService.GetString("Copy"));
            builder.CloseElement();
            builder.AddMarkupContent(72, "\r\n                    ");
            builder.OpenElement(73, "span");
            builder.AddAttribute(74, "class", "_sub-title");
            builder.AddContent(75, _localizationService.GetString("PressToCopyLinkAddress"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps the icon in a region so the child component's frames use their own sequence
        /// numbers 0 to 3. Each caller then reserves only one sequence slot per icon (17, 26, 36
        /// and so on) without colliding with the surrounding numbering.
        /// </summary>
        private static void RenderIcon(RenderTreeBuilder builder, int sequence, PhosphorIconNames iconName)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<PhosphorIcon>(0);
            builder.AddComponentParameter(1, "IconName", iconName);
            builder.AddComponentParameter(2, "Weight", IconWeight.Regular);
            builder.AddComponentParameter(3, "CssClass", "ph-2x");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Any component that raises OnToggle on the shared IShareLink shows the panel with
            // true or hides it with false.
            ShareLink.OnToggle += ShareLink_OnToggle;
            // pageUrl is computed in BuildRenderTree rather than stored, so this re-render is what
            // refreshes every link after a location change.
            NavigationManager.LocationChanged += NavigationManager_LocationChanged;
        }
        public void Dispose()
        {
            ShareLink.OnToggle -= ShareLink_OnToggle;
            NavigationManager.LocationChanged -= NavigationManager_LocationChanged;
        }
        public void NavigationManager_LocationChanged(object sender, EventArgs e)
        {
            StateHasChanged();
        }
        public void ShareLink_OnToggle(object sender, bool toggle)
        {
            // Toggle only sets the flag, so this explicit StateHasChanged is what makes an
            // external OnToggle visible. Show and Hide, when run from the panel's own click
            // callbacks, are re-rendered by the EventCallback itself.
            Toggle(toggle);
            StateHasChanged();
        }

        public void Toggle(bool show)
        {
            IsVisible = show;
        }
        /// <summary>
        /// Only sets the flag; a caller outside this component's event callbacks must trigger a
        /// render itself for the panel to appear.
        /// </summary>
        public void Show()
        {
            IsVisible = true;
        }
        public void Hide()
        {
            IsVisible = false;
        }
        /// <summary>
        /// The toast is shown only after the clipboard write has completed.
        /// </summary>
        public async void Copy(string text)
        {
            try
            {
                await ClipboardService.WriteTextAsync(text);
                await McToast.Show(_localizationService.GetString("UrlSuccessFullyCopied"), "success");
            }
            catch (Exception)
            {
                // Copying is best effort; a denied clipboard or a failed toast leaves the page as it is.
            }
        }
    }
}
