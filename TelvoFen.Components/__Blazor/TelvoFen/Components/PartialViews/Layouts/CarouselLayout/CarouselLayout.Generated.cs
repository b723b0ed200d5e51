/*
 * Renders the shared Carousel<TItem> control through a generic static helper, so TItem is inferred
 * from the item list and item template rather than spelled out. The helper opens the component and
 * passes seven parameters, each under its own sequence number: the items, settings, CSS classes,
 * extra attributes, a data id and the per-item template. It then closes the frame. Warning 1591 is
 * off for the file's public members and is restored at the end.
 */
#pragma warning disable 1591

namespace __Blazor.TelvoFen.Components.PartialViews.Layouts.CarouselLayout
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
#line 1 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Layouts\CarouselLayout\CarouselLayout.razor"
using Microsoft.AspNetCore.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Layouts\CarouselLayout\CarouselLayout.razor"
using global::TelvoFen.Components.Shared;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Layouts\CarouselLayout\CarouselLayout.razor"
using global::TelvoFen.Components.Shared.Controls;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Layouts\CarouselLayout\CarouselLayout.razor"
using global::TelvoFen.Components.Models.Carousel;

#line default
#line hidden
#nullable disable
    internal static partial class TypeInference
    {
        /// <summary>
        /// TItem must agree between __arg0 and __arg6: an IList&lt;Foo&gt; with a
        /// RenderFragment&lt;Foo&gt; infers TItem as Foo, and mismatched types do not compile. Each
        /// __seqN numbers one parameter frame and must stay constant for this call site across
        /// renders.
        /// </summary>
        public static void CreateCarousel_0<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IList<TItem> __arg0, int __seq1, global::TelvoFen.Components.Models.Carousel.CarouselSettings __arg1, int __seq2, global::System.String __arg2, int __seq3, global::System.String __arg3, int __seq4, global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> __arg4, int __seq5, global::System.String __arg5, int __seq6, global::Microsoft.AspNetCore.Components.RenderFragment<TItem> __arg6)
        {
        // Opens the Carousel frame; every AddComponentParameter call from here up to
        // CloseComponent becomes one of its parameters.
        __builder.OpenComponent<global::TelvoFen.Components.Shared.Controls.Carousel<TItem>>(seq);
        // Items and Settings go to the Carousel parameters of the same names. The strings must
        // match those property names exactly, or setting parameters throws.
        __builder.AddComponentParameter(__seq0, "Items", __arg0);
        __builder.AddComponentParameter(__seq1, "Settings", __arg1);
        // ClassContainer, ClassName and DataId are plain strings passed through unchanged;
        // Carousel decides how they appear in markup.
        __builder.AddComponentParameter(__seq2, "ClassContainer", __arg2);
        __builder.AddComponentParameter(__seq3, "ClassName", __arg3);
        // Attributes hands over a dictionary of extra name and value pairs as a single parameter.
        __builder.AddComponentParameter(__seq4, "Attributes", __arg4);
        __builder.AddComponentParameter(__seq5, "DataId", __arg5);
        // ItemTemplate is a RenderFragment<TItem>: given one item, it produces that item's markup.
        __builder.AddComponentParameter(__seq6, "ItemTemplate", __arg6);
        // Closes the Carousel frame; without it the frames that follow would nest inside this
        // component.
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
