/*
 * Shows the bank accounts from the transfer settings feed as a radio list, each with a button to
 * copy its number and, when it has a bank page, a button to open that page. Below the list it
 * shows either a reference-code box or a screenshot upload, depending on the verification mode in
 * those settings. Every choice goes back to the parent through the matching Changed callback, so
 * the parent can two-way bind Selected, SelectedDescription, TransferVerification and
 * TransferVerificationValue. An upload goes through the service client, and the response body
 * becomes the verification value, with Uploading raised before it and Uploaded after. Bank pages
 * set to open in a frame share one modal, whose iframe shows whatever PageUrl holds.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.BankAccount;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.ViewModels;
using SharedUI.Shared.Controls;

namespace SharedUI.Pages.Checkout;

public class SelectorTransferTypes : ComponentBase
{
	[Inject]
	protected IServiceRequest _serviceClient { get; set; }

	[Inject]
	protected IBusinessSettings _businessSettings { get; set; }

    [Inject]
    private ILocalizationService _localizationService { get; set; }

    [Inject]
    private IMcToast _toast { get; set; }

    [Inject]
    private IClipboardService _clipboard { get; set; }

    [Inject]
    private ITransferSettingsFeed _transferSettingsFeed { get; set; }

    /// <summary>
    /// Null until the feed callback in OnInitialized stores the settings; rendering treats null as
    /// an empty account list, so the first render shows no accounts.
    /// </summary>
    private TransferTypeSettings TransferTypeSetting { get; set; }
    [Parameter] public string Selected { get; set; }
    [Parameter] public string SelectedDescription { get; set; }
    /// <summary>
    /// BuildRenderTree compares this with "verificationCode" and "screenshot", and any other value
    /// shows neither input; OnInitialized overwrites it with the mode from the loaded settings.
    /// </summary>
    [Parameter] public string TransferVerification { get; set; }
    [Parameter] public string TransferVerificationValue { get; set; }
    [Parameter] public EventCallback<string> SelectedDescriptionChanged { get; set; }
    [Parameter] public EventCallback<string> SelectedChanged { get; set; }
    [Parameter] public EventCallback<string> TransferVerificationChanged { get; set; }
    [Parameter] public EventCallback<string> TransferVerificationValueChanged { get; set; }
    [Parameter] public EventCallback Uploading { get; set; }
    [Parameter] public EventCallback Uploaded { get; set; }
    /// <summary>
    /// The last file picked in the upload input; its name is shown under the upload text even when
    /// the file was empty and was not sent.
    /// </summary>
    private IBrowserFile File { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "content-transfer");
        // Every account reuses the same sequence numbers 2 to 50, so Blazor matches each account's
        // elements between renders by their position in the list.
        foreach (var item in TransferTypeSetting?.TransferTypes ?? new List<TransferTypes>())
        {
            // Only the account whose Id equals Selected gets the "actived" class; for example,
            // Selected "123" highlights the label of the account with Id "123".
            var activeCss = Selected == item.Id ? "actived" : string.Empty;
            builder.OpenElement(2, "label");
            // The label's for and the radio's id are both item.Id, so clicking anywhere on the
            // label selects that account's radio; this needs account Ids to be unique within the
            // list.
            builder.AddAttribute(3, "for", item.Id);
            builder.AddAttribute(4, "class", "checkout-global-text transfer-type " + activeCss);

            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "type", "radio");
            builder.AddAttribute(7, "name", "transfer-type");
            builder.AddAttribute(8, "id", item.Id);
            builder.AddAttribute(9, "class", "ml-1");
            // The lambda captures the foreach variable, which is new on each pass in C#, so each
            // radio selects its own account.
            builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => SelectTransferType(item)));
            // Every radio gets Selected as its value, not its own Id; which account was picked is
            // carried by the onchange handler instead.
            builder.AddAttribute(11, "value", Selected);
            builder.CloseElement();
            builder.AddMarkupContent(12, "\n");

            builder.OpenElement(13, "img");
            builder.AddAttribute(14, "src", item.Icon);
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n");

            builder.OpenElement(16, "label");
            builder.AddAttribute(17, "class", "global-font-size content-detail");
            builder.AddAttribute(18, "for", item.Id);
            builder.OpenElement(19, "span");
            builder.AddContent(20, item.Name);
            builder.AddContent(21, " - ");
            // A known currency code is shown by its Spanish name, and any other code is shown as
            // it is.
            builder.AddContent(22, GetCurrencyName(item.Currency));
            builder.CloseElement();
            builder.AddMarkupContent(23, "\n");
            builder.OpenElement(24, "span");
            builder.AddAttribute(25, "class", "owner");
            builder.AddContent(26, item.Owner);
            builder.CloseElement();
            builder.AddMarkupContent(27, "\n");
            builder.OpenElement(28, "b");
            builder.AddAttribute(29, "class", "transfer-id");
            builder.AddContent(30, item.Id);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(31, "\n");

            builder.OpenElement(32, "button");
            builder.AddAttribute(33, "class", "mc-btn mc-btn-transparent icon-copy");
            // Copies the account Id, the same text shown in bold above the button.
            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Copy(item.Id)));
            builder.OpenComponent<PhosphorIcon>(35);
            builder.AddComponentParameter(36, "IconName", PhosphorIconNames.Copy);
            builder.AddComponentParameter(37, "Weight", IconWeight.Regular);
            builder.CloseComponent();
            builder.CloseElement();

            // An account with no page URL gets no open button; otherwise OpenOnIframe decides
            // between the modal frame and a link that opens a new tab.
            if (!string.IsNullOrEmpty(item.PageUrl))
            {
                if (item.OpenOnIframe)
                {
                    builder.OpenElement(38, "button");
                    builder.AddAttribute(39, "class", "mc-btn mc-btn-transparent icon-copy");
                    builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenOnIframe(item.PageUrl)));
                    builder.OpenComponent<PhosphorIcon>(41);
                    builder.AddComponentParameter(42, "IconName", PhosphorIconNames.ArrowSquareOut);
                    builder.AddComponentParameter(43, "Weight", IconWeight.Regular);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(44, "a");
                    builder.AddAttribute(45, "href", item.PageUrl);
                    builder.AddAttribute(46, "target", "_blank");
                    builder.AddAttribute(47, "class", "mc-btn mc-btn-transparent icon-copy");
                    builder.OpenComponent<PhosphorIcon>(48);
                    builder.AddComponentParameter(49, "IconName", PhosphorIconNames.ArrowSquareOut);
                    builder.AddComponentParameter(50, "Weight", IconWeight.Regular);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }
        builder.CloseElement();

        // Both checks test the same string, so at most one of the two verification blocks is
        // shown.
        if (TransferVerification == "verificationCode")
        {
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "d-flex flex-column");
            builder.AddMarkupContent(53, "<label class=\"checkout-global-text\">Código de referencia</label>\n");
            builder.OpenElement(54, "input");
            builder.AddAttribute(55, "type", "text");
            builder.AddAttribute(56, "class", "mc-input");
            // oninput fires on every keystroke, so the parent gets the code as it is typed, not
            // only when the field loses focus.
            builder.AddAttribute(57, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnVerificationCodeChanged(e)));
            builder.CloseElement();
            builder.CloseElement();
        }

        if (TransferVerification == "screenshot")
        {
            builder.OpenElement(58, "label");
            builder.AddAttribute(59, "for", "upload-image");
            builder.AddAttribute(60, "class", "screenshort-content");
            builder.OpenComponent<InputFile>(61);
            // The InputFile itself is hidden with d-none; the surrounding labels point at
            // "upload-image", so clicking anywhere in the area opens the file picker.
            builder.AddComponentParameter(62, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, UploadFile));
            builder.AddComponentParameter(63, "id", "upload-image");
            builder.AddComponentParameter(64, "class", "d-none");
            builder.AddComponentParameter(65, "accept", "image/*");
            builder.AddComponentReferenceCapture(66, value => _inputFile = (InputFile)value);
            builder.CloseComponent();
            builder.AddMarkupContent(67, "\n<i class=\"ph ph-upload-simple\"></i>\n");
            builder.AddMarkupContent(68, "<label for=\"upload-image\" class=\"upload-text\">\n    Adjunta captura de la <b>transferencia</b></label>\n");
            builder.OpenElement(69, "label");
            builder.AddAttribute(70, "for", "upload-image");
            builder.AddAttribute(71, "class", "upload-text fw-bold");
            builder.AddContent(72, File?.Name);
            builder.CloseElement();
            builder.CloseElement();
        }

        // The modal is always rendered, even when no account has a page; its iframe shows PageUrl,
        // which OpenOnIframe sets just before showing it.
        builder.OpenComponent<Modal>(73);
        builder.AddComponentParameter(74, "ModalSize", Modal.ModalSizes.Large);
        builder.AddAttribute(75, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(76, "iframe");
            content.AddAttribute(77, "class", "iframe-transfer");
            content.AddAttribute(78, "src", PageUrl);
            content.CloseElement();
        }));
        // The reference is captured when this tree renders, and the buttons that call OpenOnIframe
        // only exist after that render, so Modal is set by the time they are clicked.
        builder.AddComponentReferenceCapture(79, value => Modal = (Modal)value);
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // The callback stores the settings, copies the settings' verification mode into
        // TransferVerification and reports it to the parent, then asks for a re-render through
        // InvokeAsync so it runs on the renderer's context.
        _transferSettingsFeed.GetTransferSettings()
            .RunAsync((TransferTypeSettings settings) =>
            {
                TransferTypeSetting = settings;
                TransferVerification = TransferTypeSetting.TransferVerification;
                TransferVerificationChanged.InvokeAsync(TransferVerification);
                InvokeAsync(StateHasChanged);
            });
    }

    private void SelectTransferType(TransferTypes item)
    {
        Selected = item.Id;
        // Uses the raw currency code, not the display name; for example, Name "Banco", Currency
        // "USD" and Id "123" give "Banco USD: 123".
        SelectedDescription = $"{item.Name} {item.Currency}: {item.Id}";
        SelectedChanged.InvokeAsync(Selected);
        SelectedDescriptionChanged.InvokeAsync(SelectedDescription);
    }

    private void OnVerificationCodeChanged(ChangeEventArgs e)
    {
        // A missing value becomes an empty string, so the parent never gets null from this box.
        TransferVerificationValue = Convert.ToString(e.Value) ?? string.Empty;
        TransferVerificationValueChanged.InvokeAsync(TransferVerificationValue);
    }

    private async Task UploadFile(InputFileChangeEventArgs e)
    {
        File = e.File;
        // A zero-byte file is kept and its name shown, but nothing is sent, Uploading and Uploaded
        // are not raised, and the verification value is left as it was.
        if (e.File.Size == 0) return;
        await Uploading.InvokeAsync();
        // A failed upload returns an empty string, which is still passed to the parent and
        // replaces any earlier value, and Uploaded is still raised afterwards.
        TransferVerificationValue = await UploadImage(e.File);
        await TransferVerificationValueChanged.InvokeAsync(TransferVerificationValue);
        await Uploaded.InvokeAsync();
    }

    public async Task<string> UploadImage(IBrowserFile file)
    {
        // The business id goes into the route; on a success status the response body text becomes
        // the verification value.
        var response = await _serviceClient.UploadFile($"api/FileManager/UploadVoucher/{_businessSettings.BusinessId}", file, null, true);
        if (response.IsSuccessStatusCode)
        {
            return await response.Content.ReadAsStringAsync();
        }

        return string.Empty;
    }

    public async void Copy(string text)
    {
        try
        {
            await _clipboard.WriteTextAsync(text);
            await _toast.Show(_localizationService.GetString("UrlSuccessFullyCopied"), "success");
        }
        catch (Exception)
        {
            // Copying is best effort; a denied clipboard or a failed toast leaves the page as it is.
        }
    }

    public void OpenOnIframe(string pageUrl)
    {
        // PageUrl is set before Show and RefreshContent, so the modal's iframe fragment reads the
        // new address.
        PageUrl = pageUrl;
        Modal.Show();
        Modal.RefreshContent();
    }

    private InputFile _inputFile;
    private string PageUrl;
    private Modal Modal;

    /// <summary>
    /// Examples: "NIO" gives "Córdobas", "USD" gives "Dólares", and "EUR" is shown as "EUR".
    /// </summary>
    private string GetCurrencyName(string currency) =>
        currency switch
        {
            "NIO" => "Córdobas",
            "USD" => "Dólares",
            _ => currency
        };
}
