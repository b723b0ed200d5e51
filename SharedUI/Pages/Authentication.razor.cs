/*
 * Routes /authentication/{action} to the WebAssembly RemoteAuthenticatorView and passes the action
 * segment from the route through unchanged, so that view carries out the login, logout or callback
 * flow.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Utils;
using System.Web;

namespace SharedUI.Pages
{
    [Route("/authentication/{action}")]
    public class Authentication : ComponentBase
    {
        [Parameter] public string Action { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RemoteAuthenticatorView>(0);
            // The sequence numbers 0 and 1 are constants because this render tree always has the
            // same shape.
            builder.AddAttribute(1, nameof(RemoteAuthenticatorView.Action), Action);
            builder.CloseComponent();
        }
    }
}
