/*
 * Renders Blazor ValidationMessage<TValue> components through two generic helpers. Each takes a
 * lambda expression naming a form field, so the field's type becomes TValue by inference instead
 * of being written out. Each helper opens the component, sets its For parameter to the expression
 * and closes it. The two are identical so that two separate fields, possibly of different types,
 * each get their own inference. Warning 1591 for undocumented public members is off for the whole
 * file.
 */
#pragma warning disable 1591

namespace __Blazor.TelvoFen.Components.PartialViews.Subscription.SubscriptionComponent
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
#line 1 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Subscription\SubscriptionComponent\SubscriptionComponent.razor"
using Microsoft.AspNetCore.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Subscription\SubscriptionComponent\SubscriptionComponent.razor"
using Microsoft.AspNetCore.Components.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Subscription\SubscriptionComponent\SubscriptionComponent.razor"
using TelvoFen.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Subscription\SubscriptionComponent\SubscriptionComponent.razor"
using TelvoFen.Components.ViewModels;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "C:\Users\evriro\TelvoFen\TelvoFen\TelvoFen.Components\PartialViews\Subscription\SubscriptionComponent\SubscriptionComponent.razor"
using TelvoFen.Components.Models.Notifications;

#line default
#line hidden
#nullable disable
    internal static partial class TypeInference
    {
        /// <summary>
        /// For a lambda that returns a string property of the form model, TValue becomes string.
        /// ValidationMessage reads the EditContext cascaded from an enclosing form and throws if
        /// none is present, so this helper only works inside one.
        /// </summary>
        public static void CreateValidationMessage_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0)
        {
        // seq numbers the component frame and __seq0 numbers its parameter. Keep both stable
        // across renders so the renderer can match frames when it diffs.
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.ValidationMessage<TValue>>(seq);
        // For identifies the field whose messages are shown. The expression is parsed into a model
        // object and member name, which are used to look the messages up.
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        // Closes the ValidationMessage frame so the next frame is not nested inside it.
        __builder.CloseComponent();
        }
        /// <summary>
        /// Works like the helper above but serves a second field; its own generic parameter lets
        /// that field have a different type.
        /// </summary>
        public static void CreateValidationMessage_1<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0)
        {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.ValidationMessage<TValue>>(seq);
        // Sets the second field's expression. As above, the name For must match the component's
        // parameter exactly.
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
