/*
 * Shows a fixed, static notice that the account is locked for security reasons. It uses
 * _EmptyLayout, so none of the app's normal layout surrounds the message, and it has no data or
 * logic.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SharedUI.Shared;

namespace SharedUI.Pages.Account
{
    [Route("/AccountLocked")]
    [Layout(typeof(_EmptyLayout))]
    public class AccountLocked : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0,
                "<div class=\"mc-row\"><div class=\"mc-col-12\"><img src=\"/images/safety.gif\" class=\"locked-image\">" +
                "<label class=\"locked-title\">Cuenta retenida por motivos de seguridad</label>" +
                "<label class=\"locked-subtitle\">Notamos actividad sospechosa en tu cuenta, por lo que ahora está bloqueada, si crees que hemos cometido un error ponte en contacto con nosotros.</label></div></div>");
        }
    }
}
