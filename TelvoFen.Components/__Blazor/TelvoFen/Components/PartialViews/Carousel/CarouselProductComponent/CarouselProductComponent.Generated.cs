/*
 * Renders Carousel<TItem> with items, settings and an item template through a generic helper that
 * infers TItem from its arguments. It also captures the created component instance. The capture
 * passes the instance to a caller-supplied action typed as Carousel<TItem>, so the calling
 * component can keep a typed reference and call into the carousel after it renders. Warning 1591
 * is disabled for the file and restored at the end.
 */
#pragma warning disable 1591

namespace __Blazor.TelvoFen.Components.PartialViews.Carousel.CarouselProductComponent
{
    #line hidden
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Components;
#nullable restore
#line 1 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\_Imports.razor"
using System.Net.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\_Imports.razor"
using System.Net.Http.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\_Imports.razor"
using Microsoft.AspNetCore.Components.Forms;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\_Imports.razor"
using Microsoft.AspNetCore.Components.Routing;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\_Imports.razor"
using Microsoft.AspNetCore.Components.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\_Imports.razor"
using static Microsoft.AspNetCore.Components.Web.RenderMode;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\_Imports.razor"
using Microsoft.JSInterop;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 1 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselProductComponent\CarouselProductComponent.razor"
using Microsoft.AspNetCore.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselProductComponent\CarouselProductComponent.razor"
using TelvoFen.Components.Models.Carousel;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselProductComponent\CarouselProductComponent.razor"
using TelvoFen.Components.Models.Carousel.Products;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselProductComponent\CarouselProductComponent.razor"
using TelvoFen.Components.PartialViews.Layouts.CarouselLayout;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselProductComponent\CarouselProductComponent.razor"
using TelvoFen.Components.Shared.Controls;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselProductComponent\CarouselProductComponent.razor"
using TelvoFen.Components.ViewModels.Products;

#line default
#line hidden
#nullable disable
    internal static partial class TypeInference
    {
        /// <summary>
        /// __arg0, __arg2 and __arg3 fix TItem together: for a list of one product type, the
        /// template and the capture action must use that same type. __seq0 to __seq3 number the
        /// three parameter frames and the reference frame, and they must not change between renders
        /// of this call site.
        /// </summary>
        public static void CreateCarousel_0<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IList<TItem> __arg0, int __seq1, global::TelvoFen.Components.Models.Carousel.CarouselSettings __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment<TItem> __arg2, int __seq3, global::System.Action<global::TelvoFen.Components.Shared.Controls.Carousel<TItem>> __arg3)
        {
        // Opens the Carousel frame that the parameters and the reference capture below belong to.
        __builder.OpenComponent<global::TelvoFen.Components.Shared.Controls.Carousel<TItem>>(seq);
        // Items, Settings and ItemTemplate must match the Carousel's parameter names exactly;
        // Blazor throws while setting parameters if one is missing.
        __builder.AddComponentParameter(__seq0, "Items", __arg0);
        __builder.AddComponentParameter(__seq1, "Settings", __arg1);
        __builder.AddComponentParameter(__seq2, "ItemTemplate", __arg2);
        // The renderer calls this lambda with the component instance typed as object. The cast
        // cannot fail, because the frame opened above is always a Carousel<TItem>. The reference
        // is assigned when the component is created, so it is not available before the first
        // render.
        __builder.AddComponentReferenceCapture(__seq3, (global::System.Object __value) => {
        __arg3((global::TelvoFen.Components.Shared.Controls.Carousel<TItem>)__value);
        }
        );
        // Closes the frame after the reference capture, so the capture is tied to this Carousel
        // and not to a following frame.
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
