/*
 * Builds a Carousel<TItem> into the render tree with three parameters: the item list, the carousel
 * settings and a per-item template. It uses a generic helper so C# can infer TItem from those
 * arguments. The helper follows the open, add parameters, close order that Blazor's render tree
 * builder requires, and it captures no reference to the created instance. Warning 1591 is
 * suppressed for the file.
 */
#pragma warning disable 1591

namespace __Blazor.TelvoFen.Components.PartialViews.Carousel.CarouselMostSellerProductComponent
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
#line 1 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselMostSellerProductComponent\CarouselMostSellerProductComponent.razor"
using Microsoft.AspNetCore.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselMostSellerProductComponent\CarouselMostSellerProductComponent.razor"
using TelvoFen.Components.Models.Carousel.Products;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselMostSellerProductComponent\CarouselMostSellerProductComponent.razor"
using TelvoFen.Components.Models.Carousel;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselMostSellerProductComponent\CarouselMostSellerProductComponent.razor"
using TelvoFen.Components.PartialViews.Layouts.CarouselLayout;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselMostSellerProductComponent\CarouselMostSellerProductComponent.razor"
using TelvoFen.Components.Shared.Controls;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselMostSellerProductComponent\CarouselMostSellerProductComponent.razor"
using TelvoFen.Components.ViewModels.Products;

#line default
#line hidden
#nullable disable
    internal static partial class TypeInference
    {
        /// <summary>
        /// __arg0 is an IList&lt;TItem&gt; and __arg2 a RenderFragment&lt;TItem&gt;. A list of one
        /// item type with a template over that same type infers TItem as that type, and a mismatch
        /// is a compile error. seq numbers the component frame and __seq0 to __seq2 its parameters;
        /// keep them constant for this call site across renders.
        /// </summary>
        public static void CreateCarousel_0<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IList<TItem> __arg0, int __seq1, global::TelvoFen.Components.Models.Carousel.CarouselSettings __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment<TItem> __arg2)
        {
        // Opens the Carousel frame; each parameter added before CloseComponent is attached to this
        // component.
        __builder.OpenComponent<global::TelvoFen.Components.Shared.Controls.Carousel<TItem>>(seq);
        // Items is the list the carousel shows. An empty list is passed through as it is, and
        // Carousel decides how to handle it.
        __builder.AddComponentParameter(__seq0, "Items", __arg0);
        // Settings is passed as one CarouselSettings value under the exact parameter name
        // Settings.
        __builder.AddComponentParameter(__seq1, "Settings", __arg1);
        // ItemTemplate turns one item into its markup. The parameter name must match the Carousel
        // property, or setting parameters throws.
        __builder.AddComponentParameter(__seq2, "ItemTemplate", __arg2);
        // Closes the frame so later frames are not nested inside the carousel.
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
