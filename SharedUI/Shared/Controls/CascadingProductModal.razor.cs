/*
 * Hosts one large product-detail modal beside its child content and cascades itself so descendants
 * can open a product by code. ShowProduct remembers the current base-relative address and sets the
 * code before showing the modal. HideModel clears the code and closes it. OnClose, wired to the
 * modal, replaces the current history entry's address with the remembered one without navigating.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using SharedUI.Pages.Product;

namespace SharedUI.Shared.Controls
{
    public partial class CascadingProductModal : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Inject]
        private IJSRuntime _jSRuntime { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }

        private Modal ModalProduct { get; set; }
        private string ProductCode { get; set; }
        private string ReturnUrl { get; set; }
        /// <summary>
        /// True from ShowProduct until HideModel or the modal's close callback.
        /// </summary>
        public bool InModal { get; set; } = false;

        public void ShowProduct(string produtCode)
        {
            // Captured before the modal opens, so it is the address of the page the product was
            // opened from.
            ReturnUrl = _navigationManager.ToBaseRelativePath(_navigationManager.Uri);
            ProductCode = produtCode;
            InvokeAsync(() => StateHasChanged());
            ModalProduct.Show();
            InModal = true;
        }

        private void LocationChanged(object sender, EventArgs e)
        {
            HideModel();
        }

        public void HideModel()
        {
            ProductCode = null;
            InvokeAsync(() => StateHasChanged());
            ModalProduct.Close();
            InModal = false;
        }

        public void OnClose()
        {
            InModal = false;

            // An empty code means no product is open, because HideModel clears it before closing,
            // so the address is left as is.
            if (string.IsNullOrEmpty(ProductCode))
                return;

            _jSRuntime.InvokeVoidAsync("history.replaceState", new { }, "", ReturnUrl);
        }
    }
}
