/*
 * Manages the current user's wish list. It fetches the full, paginated and related-product lists
 * through ISync, sends insert, toggle and delete requests, and passes local-storage work to
 * LocaStorageWishList. In the constructor it subscribes to two messaging-center messages. Through
 * them other components can ask whether a product is listed or request a toggle, and the answer is
 * sent as a message whose name includes the product code. Only the full-list fetch fills the
 * in-memory WhisList and broadcasts membership, so CheckInWishList answers false until that fetch
 * has delivered data. Requests use the remote or online source when the network monitor reports
 * online, and the memory source otherwise.
 */
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Models;
using TelvoFen.Components.Utils;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Feed;
using TelvoFen.Utils.Data.LocalStorage;
namespace TelvoFen.Utils.Data.Feed
{
    public class WishListFeed : IWishListFeed
    {
        private IMessagingCenter _messagingCenter;
        public ISync DataSync { get; set; }
        public IMonitorStatusNetwork _monitorStatusNetwork { get; }
        public LocalStorageProduct LocalStorageProduct { get; }
        public LocaStorageWishList LocaStorageWishList { get; }
        public IBusinessSettings BusinessSettings { get; }
        public IInfoUser InfoUser { get; }

        /// <summary>
        /// Holds the last full list delivered by GetWishList's callbacks. It is null until then and
        /// is read by CheckInWishList.
        /// </summary>
        public List<ProductModel>? WhisList { get; set; }

        public event EventHandler<List<ProductModel>>? OnResult;
        /// <summary>
        /// Raised by both the InsertWish and the ToggleToWishList result callbacks.
        /// </summary>
        public event EventHandler<HttpResult>? OnInsertedWish;
        public event EventHandler<HttpResult>? OnDeletedWish;
        public WishListFeed(
            ISync dataSync,
            IMonitorStatusNetwork monitorStatusNetwork,
            LocalStorageProduct localStorageProduct,
            LocaStorageWishList locaStorageWishList,
            IBusinessSettings businessSettings,
            IMessagingCenter messagingCenter,
            IInfoUser infoUser)
        {
            _messagingCenter = messagingCenter;
            DataSync = dataSync;
            _monitorStatusNetwork = monitorStatusNetwork;
            LocalStorageProduct = localStorageProduct;
            LocaStorageWishList = locaStorageWishList;
            BusinessSettings = businessSettings;
            InfoUser = infoUser;
            // Subscribing in the constructor registers each new instance as a receiver of both
            // messages.
            SetMessages();
        }

        private void SetMessages()
        {
            // Both messages carry a product code as their payload, and the replies go out on
            // message names built from that code.
            _messagingCenter.Subscribe<object, string>(this, "CheckInWishList", CheckInWishList, cachedMessage: true);
            _messagingCenter.Subscribe<object, string>(this, "InsertInWishList", InsertInWishListResult, cachedMessage: true);
        }

        private void CheckInWishList(object sender, string productCode)
        {
            // If WhisList is still null the answer is false. For example, for code "A1" the answer
            // is sent on "ProductInWishList_A1".
            _messagingCenter.Send<object, bool>(this, $"ProductInWishList_{productCode}", WhisList?.Any(w => w.ProductCode == productCode) ?? false);
        }

        /// <summary>
        /// This handler is async void, so the messaging center does not wait for it. The reply is
        /// sent only after the toggle request completes.
        /// </summary>
        private async void InsertInWishListResult(object? sender, string productCode)
        {
            (bool result, string messageResult) = await ToggleToWishList(productCode);
            // The reply is true only when the server's Data text equals "Inserted". A removal, a
            // failed call or the "Error" fallback all send false.
            _messagingCenter.Send<object, bool>(this, $"InsertedInWishListResult_{productCode}", messageResult == "Inserted");
        }

        /// <summary>
        /// The result is stored under "WishList" only when the data is not null. Both the
        /// DataResult and the AsyncSuccess callbacks update WhisList and raise OnResult.
        /// </summary>
        public async Task<List<ProductModel>?> GetWishList()
        {
            var dataResult = await DataSync.Get<List<ProductModel>>(
                new DataModel<List<ProductModel>>()
                {
                    Uri = $"api/WishList/User/{BusinessSettings.BusinessId}/{InfoUser.Id}/{BusinessSettings.Language}",
                    RequestType = RequestTypes.Get,
                    SourceType = _monitorStatusNetwork.Online ? SourceType.Remote : SourceType.Memory,
                    LocalStorageName = "WishList",
                    DataResult = DataSync_DataResult,
                    SaveConditionalPredicate = (List<ProductModel>? data) => (data != null),
                    AsyncSuccess = DataSync_AsyncSuccess,
                    AsyncError = DataSync_AsyncError,
                }
                , false
            );
            // If ISync returns no result object, this method returns null.
            return dataResult?.Result;
        }
        /// <summary>
        /// The storage name includes the page size, index and keywords, so each page is cached
        /// separately. For example, 20, 2 and null give "WishList_Paginated_20_2_". A null keyword
        /// leaves an empty trailing URI segment. No callbacks are set, so WhisList is not touched.
        /// </summary>
        public async Task<List<ProductModel>?> GetWishListPaginated(int pageSize, int pageIndex, string? keywords = null)
        {
            var dataResult = await DataSync.Get<List<ProductModel>>(
                new DataModel<List<ProductModel>>()
                {
                    Uri = $"api/WishList/Paginated/{BusinessSettings.BusinessId}/{BusinessSettings.Language}/{InfoUser.Id}/{pageSize}/{pageIndex}/{(keywords == null ? null : System.Uri.EscapeDataString(keywords))}",
                    RequestType = RequestTypes.Get,
                    SourceType = _monitorStatusNetwork.Online ? SourceType.Remote : SourceType.Memory,
                    LocalStorageName = $"{"WishList"}_Paginated_{pageSize}_{pageIndex}_{keywords}",
                    SaveConditionalPredicate = (List<ProductModel> data) => data != null,
                }
                , false
            );
            return dataResult?.Result;
        }
        /// <summary>
        /// The seed defaults to 10 and appears in both the URI and the storage name. For example,
        /// "name", 10 and 0 with no keywords give "WishList_RelatedProducts_name_10_0_10_".
        /// </summary>
        public async Task<List<ProductModel>?> GetRelatedProductstWishlist(string sortOrder, int pageSize, int pageIndex, int seed = 10, string? keywords = null)
        {
            var dataResult = await DataSync.Get<List<ProductModel>>(
                new DataModel<List<ProductModel>>()
                {

                    Uri = $"api/WishList/RelatedProducts/Paginated/{BusinessSettings.BusinessId}/{BusinessSettings.Language}/{sortOrder}/{InfoUser.Id}/{pageSize}/{pageIndex}/{seed}/{keywords}",
                    RequestType = RequestTypes.Get,
                    SourceType = _monitorStatusNetwork.Online ? SourceType.Remote : SourceType.Memory,
                    LocalStorageName = $"{"WishList"}_RelatedProducts_{sortOrder}_{pageSize}_{pageIndex}_{seed}_{keywords}",
                    SaveConditionalPredicate = (List<ProductModel> data) => data != null,
                }
                , false
            );
            return dataResult?.Result;
        }
        /// <summary>
        /// The storage task is handed to TaskExtension.RunAsync, not returned, so the caller cannot
        /// await the write.
        /// </summary>
        public void InsertToWishListLocalStorage(ProductModel product)
        {
            TaskExtension.RunAsync(LocaStorageWishList.InsertToWishList(product));
        }
        /// <summary>
        /// Unlike the other local-storage methods, this one calls DeleteToWishList directly rather
        /// than through TaskExtension.RunAsync.
        /// </summary>
        public void DeleteToWishListLocalStorage(ProductModel product)
        {
            LocaStorageWishList.DeleteToWishList(product);
        }

        /// <summary>
        /// The product details are looked up in product storage first. A code with no stored
        /// product makes this call do nothing.
        /// </summary>
        public async Task InsertToWishListLocalStorage(string productCode)
        {
            ProductModel? wProduct = await LocalStorageProduct.GetDetailAsync(productCode);
            if (wProduct == null)
                return;

            TaskExtension.RunAsync(LocaStorageWishList.InsertToWishList(wProduct));
        }
        public void DeleteToWishListLocalStorage(string productCode)
        {
            TaskExtension.RunAsync(LocaStorageWishList.DeleteToWishList(productCode));
        }
        /// <summary>
        /// Returns true only when an HttpResult arrives with Success set. A null result object or a
        /// null HttpResult gives false.
        /// </summary>
        public async Task<bool> InsertWish(string productCode)
        {

            var dataResult = await DataSync.Get<HttpResult>(
                new DataModel<HttpResult>()
                {
                    Uri = $"api/WishList/InsertWish/{BusinessSettings.BusinessId}/{InfoUser.Id}/{productCode}",
                    RequestType = RequestTypes.Add,
                    SourceType = _monitorStatusNetwork.Online ? SourceType.Online : SourceType.Memory,
                    DataResult = (DataResult<HttpResult> data) =>
                    {
                        // Listeners may receive null when the callback data or its result is
                        // missing.
                        OnInsertedWish?.Invoke(this, data?.Result);
                    },

                }
                , false
            );
            return dataResult?.Result?.Success == true;

        }

        /// <summary>
        /// The first value is Success, false if no result arrived. The second is the server's Data
        /// text, or "Error" when it is missing; InsertInWishListResult relies on that text.
        /// </summary>
        public async Task<(bool Result, string MessageResult)> ToggleToWishList(string productCode)
        {

            var dataResult = await DataSync.Get<HttpResult>(
                new DataModel<HttpResult>()
                {
                    Uri = $"api/WishList/ToggleToWishList/{BusinessSettings.BusinessId}/{InfoUser.Id}/{productCode}",
                    RequestType = RequestTypes.Add,
                    SourceType = _monitorStatusNetwork.Online ? SourceType.Online : SourceType.Memory,
                    DataResult = (DataResult<HttpResult> data) =>
                    {
                        OnInsertedWish?.Invoke(this, data?.Result);
                    },

                }, false);
            var output = dataResult?.Result;
            return (output?.Success ?? false, output?.Data ?? "Error");
        }

        public async Task<bool> DeleteWish(string productCode)
        {

            var dataResult = await DataSync.Get<HttpResult>(
                new DataModel<HttpResult>()
                {
                    Uri = $"api/WishList/DeleteWish/{BusinessSettings.BusinessId}/{InfoUser.Id}/{productCode}",
                    RequestType = RequestTypes.Add,
                    SourceType = _monitorStatusNetwork.Online ? SourceType.Online : SourceType.Memory,
                    DataResult = (DataResult<HttpResult> data) =>
                    {
                        OnDeletedWish?.Invoke(this, data?.Result);
                    },
                    AsyncError = DataSync_AsyncError,

                }, false);
            return dataResult?.Result?.Success == true;
        }
        /// <summary>
        /// This reads local storage, not the in-memory WhisList.
        /// </summary>
        public Task<bool> CheckIsWish(string productCode)
        {
            return LocaStorageWishList.CheckIsWish(productCode);
        }
        public void MarkWishProducts(List<ProductModel> products)
        {
            TaskExtension.RunAsync(LocaStorageWishList.MarkWishProducts(products));
        }
        private void DataSync_AsyncSuccess(List<ProductModel> wishList)
        {
            SetWishList(wishList);
            OnResult?.Invoke(this, wishList);
        }
        /// <summary>
        /// An empty list is stored when the result is null, but OnResult listeners still receive
        /// the raw result, which may be null.
        /// </summary>
        private void DataSync_DataResult(DataResult<List<ProductModel>> data)
        {
            SetWishList(data?.Result ?? new List<ProductModel>());
            OnResult?.Invoke(this, data?.Result);
        }
        /// <summary>
        /// A true message is sent for each product code in the new list. Codes that dropped out of
        /// the list receive no message from here.
        /// </summary>
        private void SetWishList(List<ProductModel>? whisList)
        {
            WhisList = whisList;
            foreach (var item in (WhisList ?? new List<ProductModel>()))
            {
                // Each item comes from the same list, so this Any check is always true and every
                // message carries true.
                _messagingCenter.Send<object, bool>(this, $"ProductInWishList_{item.ProductCode}", WhisList?.Any(w => w.ProductCode == item.ProductCode) ?? false);
            }
        }
        private void DataSync_AsyncError(string obj)
        {

        }

        /// <summary>
        /// Only a null value from local storage triggers GetWishList. Any non-null stored value,
        /// even an empty one, skips the fetch.
        /// </summary>
        public async Task GetWishListIfNotOnLocalStorage()
        {
            var strWhishList = await LocaStorageWishList.GetWishList();
            if (strWhishList == null)
            {
                await GetWishList();
            }
        }

        public void MarkWishProduct(ProductModel product)
        {
            TaskExtension.RunAsync(LocaStorageWishList.MarkWishProduct(product));
        }

        /// <summary>
        /// This overload does the same job as the other MarkWishProducts, but for catalog product
        /// models.
        /// </summary>
        public void MarkWishProducts(List<ProductCatalogModel> products)
        {
            TaskExtension.RunAsync(LocaStorageWishList.MarkWishProducts(products));
        }

    }
}
