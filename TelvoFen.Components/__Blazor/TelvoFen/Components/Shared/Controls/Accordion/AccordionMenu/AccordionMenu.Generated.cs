/*
 * Builds a CascadingValue<TValue> into a render tree through a generic static helper, so the
 * caller passes a value and child content without writing TValue out, because C# infers it from
 * the value argument. The helper opens the component frame, attaches the Value and ChildContent
 * parameters under the sequence numbers it is given, and then closes the frame. Warning 1591,
 * about public members without XML documentation, is turned off for the file and turned back on at
 * its end.
 */
#pragma warning disable 1591

namespace __Blazor.TelvoFen.Components.Shared.Controls.Accordion.AccordionMenu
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
#line 1 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\Shared\Controls\Accordion\AccordionMenu\AccordionMenu.razor"
using TelvoFen.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\Shared\Controls\Accordion\AccordionMenu\AccordionMenu.razor"
using TelvoFen.Components.Services;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\Shared\Controls\Accordion\AccordionMenu\AccordionMenu.razor"
using TelvoFen.Components.Shared;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\Shared\Controls\Accordion\AccordionMenu\AccordionMenu.razor"
using TelvoFen.Components.Shared.Configurations;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\Shared\Controls\Accordion\AccordionMenu\AccordionMenu.razor"
using Microsoft.AspNetCore.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\Shared\Controls\Accordion\AccordionMenu\AccordionMenu.razor"
using Microsoft.AspNetCore.Components.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\Shared\Controls\Accordion\AccordionMenu\AccordionMenu.razor"
using TelvoFen.Components.Models.Menu;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\Shared\Controls\Accordion\AccordionMenu\AccordionMenu.razor"
using TelvoFen.Components.Models.User;

#line default
#line hidden
#nullable disable
    internal static partial class TypeInference
    {
        /// <summary>
        /// TValue comes from the type of __arg0. For example, passing a user object renders a
        /// CascadingValue of that object's type, and descendants that ask for a cascading parameter
        /// of that type receive it. seq numbers the component frame, and __seq0 and __seq1 number
        /// its two parameters. The renderer diffs frames by these numbers, so a caller must pass
        /// the same values for the same spot on every render.
        /// </summary>
        public static void CreateCascadingValue_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        // Opens the frame that the following parameter calls attach to; every parameter added
        // before CloseComponent belongs to this CascadingValue.
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<TValue>>(seq);
        // The name string must match a parameter property of CascadingValue exactly; Blazor throws
        // when it sets parameters if no property has that name.
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        // ChildContent is the fragment rendered inside the cascading value, and only components
        // inside it can receive Value.
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        // Ends the frame. Without it the tree stays unbalanced and the frames that follow would
        // nest inside this component.
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
