/*
 * Outputs the reCAPTCHA site key in a hidden sitekey input beside an empty g-recaptcha div, and
 * renders nothing while the key is empty. Validation and reset are forwarded to the base
 * component's script calls.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TelvoFen.Components.Shared.Controls;

public class GoogleReCaptcha : GoogleReCaptchaBaseComponent
{
    
    [Parameter]
    public string? ReCaptchaPublicKey { get; set; }
    

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (string.IsNullOrEmpty(ReCaptchaPublicKey))
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "google-recaptcha");
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "type", "hidden");
        builder.AddAttribute(4, "id", "sitekey");
        builder.AddAttribute(5, "value", ReCaptchaPublicKey);
        builder.CloseElement();
        builder.AddMarkupContent(6, "\n        <div id=\"g-recaptcha\"></div>");
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
    }
    
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // A form that hands in no key (the /Contact page) gets it from the reCAPTCHA service.
        if (string.IsNullOrEmpty(ReCaptchaPublicKey))
        {
            ReCaptchaPublicKey = await GetReCaptchaPublicKey();
            Refresh();
        }
       
        StateHasChanged();

        // Script initialisation runs on every parameter set, after the re-render request, and it
        // still runs when no key could be found and no markup was drawn.
        await Init();
    }

    public async Task<bool> Validate()
    {
       return await ValidateRecaptcha();
    }

    public async Task ResetCaptcha()
    {
        await Reset();
    }
}
