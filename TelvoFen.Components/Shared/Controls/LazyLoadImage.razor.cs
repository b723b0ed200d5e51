/*
 * Renders a lazily loaded image: the real URL goes in data-src while src stays empty, and after
 * each render the img element is handed to the JS function lazyImage.refreshImage. When Thumbnails
 * is on and ThumbnailsImage is non-empty, a positive ThumbnailSize picks one thumbnail of exactly
 * that height for a plain img. Otherwise a picture element is built with one source per thumbnail
 * that has a media query. Every img carries an onerror handler that swaps in a fallback image.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TelvoFen.Components.Models.Product;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelvoFen.Components.Shared.Controls
{
    public class LazyLoadImage : ComponentBase
    {
        /// <summary>
        /// Points src at the fallback image and removes its own onerror attribute, so a failing
        /// fallback does not fire the handler again.
        /// </summary>
        private const string OnErrorScript = "this.src='/_content/Evritor.Pwa.Components/images/nopic.webp';this.removeAttribute('onerror')";

        [Inject]
        IJSRuntime _jsRuntime { get; set; }

        [Parameter]
        public string Src { get; set; }


        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string PictureClass { get; set; }

        [Parameter]
        public string Alt { get; set; }

        [Parameter]
        public bool OnError { get; set; } = true;

        [Parameter]
        public bool Thumbnails { get; set; } = true;

        [Parameter]
        public int ThumbnailSize { get; set; } = -1;

        [Parameter]
        public List<ThumbnailImageModel> ThumbnailsImage { get; set; } = null;

        /// <summary>
        /// Null until the first render captures the element, so RefreshImage does nothing before
        /// then.
        /// </summary>
        private ElementReference? ImageRef { get; set; } = null;

        private RenderFragment Image { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Thumbnails && ThumbnailsImage?.Count > 0)
            {
                // Thumbnails with a media query: the sized branch chooses among them, and the
                // picture branch emits one source element for each.
                var mediaThumbs = ThumbnailsImage.Where(img => !string.IsNullOrEmpty(img.PictureMedia));

                if (ThumbnailSize > 0)
                {
                    builder.OpenElement(0, "img");
                    // Example: media thumbnails of height 100 and 200 with ThumbnailSize 200 give
                    // the 200 one's URL. With no height match Src is used, and an empty Src falls
                    // back to the default image.
                    builder.AddAttribute(1, "data-src", GetUrlImage(Src, mediaThumbs.ToList(), ThumbnailSize));
                    builder.AddAttribute(2, "src", "");
                    builder.AddAttribute(3, "class", $"{Class} loading-image");
                    builder.AddAttribute(4, "loading", "lazy");
                    builder.AddAttribute(5, "style", "min-height:50px");
                    builder.AddAttribute(6, "alt", Alt);
                    builder.AddAttribute(7, "onerror", OnErrorScript);
                    builder.AddElementReferenceCapture(8, value => ImageRef = value);
                    builder.CloseElement();
                    return;
                }

                builder.OpenElement(9, "picture");
                builder.AddAttribute(10, "class", PictureClass);
                foreach (var thumb in mediaThumbs)
                {
                    builder.OpenElement(11, "source");
                    builder.AddAttribute(12, "srcset", GetUrlImage(thumb.ImageUrl));
                    builder.AddAttribute(13, "media", thumb.PictureMedia);
                    builder.CloseElement();
                }
                builder.OpenElement(14, "img");
                // Uses all of ThumbnailsImage, not only the media ones, and with no height given
                // takes the entry with the smallest Height.
                builder.AddAttribute(15, "data-src", GetUrlImage(Src, ThumbnailsImage));
                builder.AddAttribute(16, "class", $"{Class} loading-image");
                builder.AddAttribute(17, "loading", "lazy");
                builder.AddAttribute(18, "style", "min-height:50px");
                builder.AddAttribute(19, "alt", Alt);
                builder.AddAttribute(20, "src", "");
                builder.AddAttribute(21, "onerror", OnErrorScript);
                builder.AddElementReferenceCapture(22, value => ImageRef = value);
                builder.CloseElement();
                builder.CloseElement();
                return;
            }

            builder.OpenElement(23, "img");
            builder.AddAttribute(24, "data-src", Src);
            builder.AddAttribute(25, "src", "");
            builder.AddAttribute(26, "class", $"{Class} loading-image");
            builder.AddAttribute(27, "loading", "lazy");
            builder.AddAttribute(28, "style", "min-height:50px");
            builder.AddAttribute(29, "alt", Alt);
            builder.AddAttribute(30, "onerror", OnErrorScript);
            builder.AddElementReferenceCapture(31, value => ImageRef = value);
            builder.CloseElement();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // On the first pass ImageRef is still null, so this call only takes effect on later
            // parameter changes.
            if (!string.IsNullOrEmpty(this.Src))
                await RefreshImage();

        }

        protected override Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs after every render, not only the first, so the element is passed to JS again
            // whenever its attributes may have changed.
            if (!string.IsNullOrEmpty(this.Src))
                return RefreshImage();
            return base.OnAfterRenderAsync(firstRender);
        }

        private async Task RefreshImage()
        {
            try
            {
                if(ImageRef == null)
                    return;
                // Any exception from the interop call is ignored, leaving the image as rendered.
                await _jsRuntime.InvokeVoidAsync("lazyImage.refreshImage", ImageRef);
            }
            catch (Exception)
            {
            }
        }

        private string GetUrlImage(string resourceLink, string defaultImage = "/_content/Evritor.Pwa.Components/images/nopic.webp")
        {
            if (string.IsNullOrEmpty(resourceLink))
                return defaultImage;

            return resourceLink;
        }

        private string GetUrlImage(string resourceLink, List<ThumbnailImageModel> thumbs, int height = -1)
        {
            // Entries with an empty ImageUrl are dropped first; a null list counts as empty.
            thumbs = (thumbs ?? []).Where(c => !string.IsNullOrEmpty(c.ImageUrl))?.ToList();

            if (thumbs.Count == 0)
                return GetUrlImage(resourceLink);

            // A positive height needs an exact Height match; otherwise the smallest Height wins.
            var predicated = (height <= 0) ?
                        thumbs.OrderBy(img => img.Height).FirstOrDefault() :
                        thumbs.Find(t => t.Height == height);

            // Both paths end in the single-argument overload, so an empty result becomes the
            // default image.
            string image = (predicated == null) ? resourceLink : GetUrlImage(predicated.ImageUrl);
            return GetUrlImage(image);
        }
    }
}
