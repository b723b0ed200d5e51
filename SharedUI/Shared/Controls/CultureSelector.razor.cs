/*
 * Lets the user pick between en-US and es-MX. The select binds to Culture, whose getter reads the
 * current culture. Choosing a different culture stores its name through the JS function
 * blazorCulture.set and forces a full reload of the same address.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Globalization;

namespace SharedUI.Shared.Controls
{
    public partial class CultureSelector : ComponentBase
    {
        [Inject]
        private NavigationManager Nav { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        private CultureInfo[] supportedCultures = new[]
        {
            new CultureInfo("en-US"),
            new CultureInfo("es-MX"),
        };

        private CultureInfo Culture
        {
            get => CultureInfo.CurrentCulture;
            set
            {
                // Picking the culture already in use does nothing and avoids a pointless reload.
                if (CultureInfo.CurrentCulture != value)
                {
                    // The cast only succeeds on an in-process runtime such as WebAssembly;
                    // elsewhere it throws InvalidCastException.
                    var js = (IJSInProcessRuntime)JSRuntime;
                    js.InvokeVoid("blazorCulture.set", value.Name);
                    Nav.NavigateTo(Nav.Uri, forceLoad: true);
                }
            }
        }
    }
}
