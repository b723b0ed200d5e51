/*
 * Places a Carousel<TItem> in the render tree from an item list, a settings object and an item
 * template. It uses a generic helper, so the item type is worked out from the arguments instead of
 * being named by the caller. The builder calls follow the fixed order Blazor needs: open the
 * component, add its parameters, then close it. Warning 1591 about undocumented public members is
 * disabled here and restored at the end of the file.
 */
#pragma warning disable 1591

namespace __Blazor.TelvoFen.Components.PartialViews.Carousel.CarouselDynamicComponent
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
#line 1 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselDynamicComponent\CarouselDynamicComponent.razor"
using Microsoft.AspNetCore.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselDynamicComponent\CarouselDynamicComponent.razor"
using TelvoFen.Components.Models.Carousel;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselDynamicComponent\CarouselDynamicComponent.razor"
using TelvoFen.Components.Models.Carousel.Products;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselDynamicComponent\CarouselDynamicComponent.razor"
using TelvoFen.Components.PartialViews.Layouts.CarouselLayout;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselDynamicComponent\CarouselDynamicComponent.razor"
using TelvoFen.Components.Shared.Controls;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Carousel\CarouselDynamicComponent\CarouselDynamicComponent.razor"
using TelvoFen.Components.ViewModels.Products;

#line default
#line hidden
#nullable disable
    internal static partial class TypeInference
    {
        /// <summary>
        /// Type inference needs the list element type and the template's context type to be the
        /// same TItem; with a list of one item type and a template over that type, TItem becomes
        /// that type. The sequence numbers let the renderer pair this frame and its parameters with
        /// those of the previous render, so they must stay the same for this call site.
        /// </summary>
        public static void CreateCarousel_0<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IList<TItem> __arg0, int __seq1, global::TelvoFen.Components.Models.Carousel.CarouselSettings __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment<TItem> __arg2)
        {
        // Opens the Carousel frame that the next three parameter calls belong to.
        __builder.OpenComponent<global::TelvoFen.Components.Shared.Controls.Carousel<TItem>>(seq);
        // Items and Settings are passed under their exact parameter names; a mistyped name makes
        // Blazor throw when parameters are set.
        __builder.AddComponentParameter(__seq0, "Items", __arg0);
        __builder.AddComponentParameter(__seq1, "Settings", __arg1);
        // ItemTemplate takes a single item as its context and returns that item's markup.
        __builder.AddComponentParameter(__seq2, "ItemTemplate", __arg2);
        // Closes the Carousel frame; without this the following frames would become its children.
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
