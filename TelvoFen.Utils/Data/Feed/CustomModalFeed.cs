/*
 * Asks the server whether a custom modal should be shown, based on the current page, product and
 * category. The answer does not come back as a return value: ISync calls
 * DataServiceCustomModal_DataResult, which raises OnCustomModalResult. Subscribers must therefore
 * attach to the event before calling GetCustomModal. The class also forwards the list of
 * already-displayed modal ids to LocalStorageCustomModal.
 */
using TelvoFen.Shared.Comparers;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Utils.Data.LocalStorage;
using Microsoft.AspNetCore.Components;
using TelvoFen.Shared.Extensions;

namespace TelvoFen.Utils.Data.Feed
{
    public class CustomModalFeed : ICustomModalFeed
    {
        private ISync DataSync { get; set; }
        private ICatalogFeed CatalogFeed { get; }
        private IMonitorStatusNetwork _monitorStatusNetwork { get; }
        private NavigationManager NavigationManager { get; }
        private LocalStorageCustomModal LocalStorageCustomModal { get; }
        private IBusinessSettings BusinessSettings { get; }
        private IInfoUser IInfoUser { get; }

        /// <summary>
        /// The event argument may be null when the sync result or its Result is null.
        /// </summary>
        public event EventHandler<CustomModalModel> OnCustomModalResult;

        public CustomModalFeed(ISync dataSync, ICatalogFeed catalogFeed, IMonitorStatusNetwork monitorStatusNetwork,
            NavigationManager navigationManager, LocalStorageCustomModal localStorageCustomModal,
            IBusinessSettings businessSettings, IInfoUser infoUser)
        {
            DataSync = dataSync;
            CatalogFeed = catalogFeed;
            _monitorStatusNetwork = monitorStatusNetwork;
            NavigationManager = navigationManager;
            LocalStorageCustomModal = localStorageCustomModal;
            BusinessSettings = businessSettings;
            IInfoUser = infoUser;
        }

        public async Task GetCustomModal(string productCode, string categoryCode)
        {
            // Offline, no request is made and OnCustomModalResult is never raised for this call.
            if (_monitorStatusNetwork.Online == false)
                return;

            // The awaited return value is ignored. The modal reaches callers only through the
            // DataResult callback.
            await DataSync.Get(new DataModel<CustomModalModel>
            {
                SourceType = SourceType.OnlineApi,
                Uri = "api/CustomModal",
                RequestType = RequestTypes.Post,
                PostContentParameters = GetCustomModalParameters(productCode, categoryCode),
                DataResult = DataServiceCustomModal_DataResult,
            });
        }

        private CustomModalDTO GetCustomModalParameters(string productCode, string categoryCode)
        {
            // Takes the path relative to the app base, drops the query and fragment, and
            // lowercases it. For example, "Product/Detail/42?x=1#top" becomes "product/detail/42",
            // which maps to "detail".
            string currentPageUri = BuildCurrentPageUri(NavigationManager.ToBaseRelativePath(NavigationManager.Uri)?.Split('?', '#')[0].ToLower() ?? string.Empty);

            // IsCheckoutCompleted is true only when the normalized path starts with
            // "checkout/completed". UserEmail is filled from IInfoUser.Id.
            return new CustomModalDTO()
            {
                BusinessId = BusinessSettings.BusinessId,
                CategoryCode = categoryCode,
                ProductCode = productCode,
                CurrentActionName = GetActionName(currentPageUri),
                CurrentUrlPage = currentPageUri,
                IsCheckoutCompleted = currentPageUri.StartsWith("checkout/completed", StringComparison.InvariantCultureIgnoreCase),
                Language = BusinessSettings.Language,
                UserEmail = IInfoUser.Id
            };
        }

        /// <summary>
        /// Only "detail" and "category" pass through. Any other page, including "/", gives an empty
        /// action name. The match is case-sensitive, but the caller has already lowercased the
        /// input.
        /// </summary>
        private string GetActionName(string currentPage)
        {
            return currentPage switch
            {
                "detail" or "category" => currentPage,
                _ => string.Empty
            };
        }

        /// <summary>
        /// An empty or whitespace-only path becomes "/". Product detail and catalog category pages
        /// are collapsed to short names; for example, "catalog/category/shoes" becomes "category".
        /// Any other path is returned unchanged.
        /// </summary>
        private string BuildCurrentPageUri(string currentPage)
        {
            if (string.IsNullOrEmpty(currentPage?.Trim()))
                return "/";

            if (currentPage.StartsWith("product/detail", StringComparison.InvariantCultureIgnoreCase))
                return "detail";

            if (currentPage.StartsWith("catalog/category", StringComparison.InvariantCultureIgnoreCase))
                return "category";

            return currentPage;
        }

        /// <summary>
        /// Get Modals Displayed.
        /// </summary>
        public Task<List<string>> GetModalDisplayed()
        {
            return LocalStorageCustomModal.GetModalDisplayed();
        }

        /// <summary>
        /// Save Modals Displayed.
        /// </summary>
        public void SaveModalDisplayed(List<string> modalsDisplayed)
        {
            // This method is void, so the save task is handed to TaskExtension.RunAsync instead of
            // being awaited. Callers get no completion or error signal from it.
            TaskExtension.RunAsync(LocalStorageCustomModal.SaveModalDisplayed(modalsDisplayed));
        }

        private void DataServiceCustomModal_DataResult(DataResult<CustomModalModel> data)
        {
            OnCustomModalResult?.Invoke(this, data?.Result);
        }
    }
}
