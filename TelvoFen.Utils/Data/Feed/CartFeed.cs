/*
 * Keeps a shopping cart in step with a web API while the network monitor reports online, and
 * queues changes in local storage while it does not, replaying them through SyncCart when the
 * network status changes. Writes go through _dataSync as DataModel requests, and the URI depends
 * on whether branch-office service is active. Most writes then ask the order feed to reload the
 * order header. The order feed's header event is passed on as header and item-count events and
 * triggers a detail reload. The detail event caches the line list in OrderDetail and broadcasts
 * one ProductInCart message per product, and other components reach the cart through the
 * CheckInCart and UpsertInCart message keys, which answer on per-product keys built from the
 * product code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models;
using TelvoFen.Utils.Data.LocalStorage;
using TelvoFen.Components.Utils;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.DTO.Cart;
using TelvoFen.Shared.Models.Checkout;

namespace TelvoFen.Utils.Data.Feed
{
    /// <summary>
    /// Owns the handlers it attaches in its constructor to the order feed, the network monitor and
    /// the messaging center; Dispose detaches the first two.
    /// </summary>
    public class CartFeed : IDisposable, ICartFeed
    {
        private IDeviceInfo _deviceInfo;
        private IBranchOfficeSettings _branchOfficeSettings;
        private ISync _dataSync;
        private IOrderFeed _orderFeed;
        private LocalStorageCart _cartLocalStorage;
        private IMonitorStatusNetwork _monitorStatusNetwork;
        private readonly IMessagingCenter _messagingCenter;

        public IBusinessSettings _businessSettings;
        public IInfoUser _infoUser;

        private ILocalizationService _localizationService;
        private IMcToast _mcToast;

        /// <summary>
        /// Last detail list received from the order feed. It is null until the first detail event
        /// arrives, and until then CheckInCart and UpsertInCart answer with an empty ProductInCart.
        /// </summary>
        private List<OrdersDetailModel> OrderDetail { get; set; }
        public bool PendingUpdate;
        /// <summary>
        /// Raised with the service's bool result, with false on a service error, or with true right
        /// after an offline save in AddToCart.
        /// </summary>
        public event EventHandler<bool> OnInsertedItemCart;
        /// <summary>
        /// Carries the header's ItemCount, or 0 when the header is null.
        /// </summary>
        public event EventHandler<int> UpdatedItemCount;
        public event EventHandler<OrderModel> OrderHeaderReady;
        public event EventHandler<List<OrdersDetailModel>> OrderDetailReady;

        public CartFeed(ISync dataSync,
            IMcToast mcToast,
            IOrderFeed orderFeed,
            ILocalizationService localizationService,
            LocalStorageCart cartLocalStorage,
            IBranchOfficeSettings branchOfficeSettings,
            IMonitorStatusNetwork monitorStatusNetwork,
            IBusinessSettings businessSettings,
            IMessagingCenter messagingCenter,
            IDeviceInfo deviceInfo,
            IInfoUser infoUser)
        {
            _localizationService = localizationService;
            _mcToast = mcToast;
            _messagingCenter = messagingCenter;
            _deviceInfo = deviceInfo;
            _branchOfficeSettings = branchOfficeSettings;
            _dataSync = dataSync;
            _orderFeed = orderFeed;
            _cartLocalStorage = cartLocalStorage;
            _monitorStatusNetwork = monitorStatusNetwork;
            _businessSettings = businessSettings;
            _infoUser = infoUser;

            // Header and detail arrive only as events, so these handlers are how refresh results
            // reach subscribers and the OrderDetail cache.
            _orderFeed.OnOrderHeaderReady += OrderFeed_OnOrderHeaderReady;
            _orderFeed.OnOrderDetailReady += OnOrderFeed_DetailReady;
            // Any network status change, in either direction, triggers SyncCart, which checks for
            // itself that the device is online.
            _monitorStatusNetwork.OnNetworkStatusChanged += OnNetworkStatusChanged;

            SetMessages();
        }

        private void SetMessages()
        {
            _messagingCenter.Subscribe<object, string>(this, "CheckInCart", CheckInCart, true);
            _messagingCenter.Subscribe<object, ProductInCart>(this, "UpsertInCart", UpsertInCart, true);
        }

        /// <summary>
        /// Answers from the cached OrderDetail without any request. A product not in the cache, or
        /// no cache yet, goes through MapDetail(null) and is reported with empty codes and quantity
        /// 0.
        /// </summary>
        private void CheckInCart(object sender, string productCode)
        {
            _messagingCenter.Send<object, ProductInCart>(this,
                $"ProductInCart_{productCode}",
                MapDetail(OrderDetail?.Find(w => w.IdReference == productCode)));
        }

        /// <summary>
        /// Handler for UpsertInCart messages. Because it is async void, exceptions from the upsert
        /// are not returned to the sender, which learns the outcome only from the reply message
        /// sent below.
        /// </summary>
        private async void UpsertInCart(object sender, ProductInCart cart)
        {
            // Gift table and combo JSON are always sent empty, so only the product code, type,
            // group item and quantity come from the message.
            await UpsertItemAsyn(new UpsertItemModel
            {
                GiftTableId = String.Empty,
                GroupItemID = cart.GroupItemId,
                ProductCode = cart.ProductCode,
                Json = String.Empty,
                ProductType = cart.ProductType,
                Quantity = cart.Quantity
            });

            // The reply reads OrderDetail as it stands when the upsert call returns. The refreshed
            // detail, once the order feed delivers it, is broadcast separately on
            // ProductInCart_{code}.
            _messagingCenter.Send<object, ProductInCart>(this,
                $"InsertedInCartListResult_{cart.ProductCode}",
                MapDetail(OrderDetail?.Find(w => w.IdReference == cart.ProductCode)));

            // The toast task is started with RunAsync and not awaited, and it is shown after every
            // upsert call returns, whatever the service result.
            _mcToast.Show(_localizationService.GetString("AddedToCart"), "success").RunAsync();
        }

        /// <summary>
        /// Tolerates null input: with detail null every string becomes empty and Quantity becomes
        /// 0. The int cast truncates the decimal quantity, so 2.9 becomes 2 and -1.5 becomes -1.
        /// </summary>
        private ProductInCart MapDetail(OrdersDetailModel detail)
        {
            return new ProductInCart
            {
                GroupItemId = detail?.GroupItemID ?? String.Empty,
                ProductCode = detail?.IdReference ?? String.Empty,
                ProductType = detail?.ProductType ?? String.Empty,
                Quantity = (int)(detail?.Quantity ?? default),
            };
        }

        /// <summary>
        /// Upsert a product detail
        /// </summary>
        /// <param name="item"></param>
        public async Task UpsertItemAsyn(UpsertItemModel item)
        {
            // This payload has the same shape UpsertItem builds. A null Json gives an empty combo
            // detail list, and BranchOfficeId is null when no branch office is set.
            UpsertCartItemDTO itemCart = new UpsertCartItemDTO
            {
                BusinessId = _businessSettings.BusinessId,
                OrderId = _infoUser.OrderId,
                UserId = _infoUser.Id,
                Language = _businessSettings.Language,
                ComboItemDetailDTO = item.Json?.ConvertToItemDetail() ?? new(),
                GiftTableId = item.GiftTableId,
                GroupItemID = item.GroupItemID,
                ProductCode = item.ProductCode,
                ProductType = item.ProductType,
                Quantity = item.Quantity,
                Comments = string.Empty,
                Ipaddress = _deviceInfo.Ip,
                BranchOfficeId = _branchOfficeSettings.BranchOffice?.BrachOfficeId
            };

            // Online state is read once here. The offline branch below stores the change for
            // SyncCart instead of sending it.
            if (_monitorStatusNetwork.Online)
            {
                var data = GetDataUpsertCartItem(itemCart);
                // This replaces the DataResult callback set by GetDataUpsertCartItem, so on
                // success this path refreshes the order header instead of raising
                // OnInsertedItemCart.
                data.DataResult = new Action<DataResult<bool>>(result =>
                {
                    GetOrderHeader();
                });

                // Errors still reach OnInsertedItemCart with false, as in the other insert paths.
                data.AsyncError = new Action<string>(result =>
                {
                    DataServiceCart_AsyncError(result);
                });

                await _dataSync.Get(data);
            }
            else
            {
                // The offline record keeps the raw Json string instead of the converted combo
                // list, and carries the user email where the online payload carries the user id.
                // It is stored as an Update change.
                await _cartLocalStorage.SaveInLocalStorage(new ItemCartDTO
                {
                    BusinessId = _businessSettings.BusinessId,
                    CartCookie = _infoUser.OrderId,
                    UserEmail = _infoUser.Email,
                    Language = _businessSettings.Language,
                    ProductCode = item.ProductCode,
                    ProductType = item.ProductType,
                    GroupItemId = item.GroupItemID,
                    Quantity = item.Quantity,
                    ComboExtraJson = item.Json ?? string.Empty,
                    IP = string.Empty
                }, EnumCart.UpdateTypes.Update, false);
            }
        }

        /// <summary>
        /// If there is internet, connect to the service
        /// </summary>
        /// <param name="detail">Detail of the product</param>
        public async Task<bool> DeleteProduct(OrdersDetailModel detail)
        {
            // Online, the result is the service's Success flag. The offline path reports true as
            // soon as the local save returns.
            if (_monitorStatusNetwork.Online)
            {
                return await ServiceDeleteProduct(detail);
            }
            else
            {
                // Description and ImageUrl are stored with the identifiers. The int cast truncates
                // the quantity, so 3.5 is stored as 3.
                await _cartLocalStorage.SaveInLocalStorage(new ItemCartDTO
                {
                    BusinessId = _businessSettings.BusinessId,
                    CartCookie = _infoUser.OrderId,
                    UserEmail = _infoUser.Email,
                    Language = _businessSettings.Language,
                    ProductCode = detail.IdReference,
                    ProductType = detail.ProductType,
                    GroupItemId = detail.GroupItemID,
                    ProductName = detail.Description,
                    ResourceLink = detail.ImageUrl,
                    Quantity = (int)detail.Quantity,
                    ComboExtraJson = string.Empty,
                    IP = string.Empty
                }, EnumCart.UpdateTypes.Delete, true);
                return true;
            }
        }

        /// <summary>
        /// If there is internet, connect to the service
        /// </summary>
        /// <param name="detail">Detail of the product</param>
        public async Task<bool> UpdateQuantity(OrdersDetailModel detail)
        {
            // Same split as DeleteProduct: the service result when online, and true after a local
            // Update save when offline.
            if (_monitorStatusNetwork.Online)
            {
                return await ServiceUpdateProduct(detail);
            }
            else
            {
                // Unlike the offline upsert record, this one also keeps the line's comment,
                // product name and image link.
                await _cartLocalStorage.SaveInLocalStorage(new ItemCartDTO
                {
                    BusinessId = _businessSettings.BusinessId,
                    CartCookie = _infoUser.OrderId,
                    UserEmail = _infoUser.Email,
                    Language = _businessSettings.Language,
                    ProductCode = detail.IdReference,
                    ProductType = detail.ProductType,
                    Comments = detail.Comment,
                    GroupItemId = detail.GroupItemID,
                    ProductName = detail.Description,
                    ResourceLink = detail.ImageUrl,
                    Quantity = (int)detail.Quantity,
                    ComboExtraJson = string.Empty,
                    IP = string.Empty
                }, EnumCart.UpdateTypes.Update, false);
                return true;
            }
        }

        /// <summary>
        /// Sends the quantity update to the service
        /// </summary>
        /// <param name="detail">Detail of the product</param>
        private async Task<bool> ServiceUpdateProduct(OrdersDetailModel detail)
        {
            // Branch-office carts use the upsert endpoint for quantity changes, while the plain
            // cart has its own update endpoint.
            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
            {
                return await UpdateBranchOfficeDetail(detail);
            }
            else
            {
                // Only the business, group item, language and decimal quantity are posted; the
                // group item id selects the line.
                var response = await _dataSync.Get<HttpResult>(new DataModel<HttpResult>()
                {
                    Uri = "api/Cart/UpdateCartItem",
                    PostContentParameters = new UpdateCartItemDTO
                    {
                        BusinessId = _businessSettings.BusinessId,
                        GroupItemId = detail.GroupItemID,
                        Language = _businessSettings.Language,
                        Quantity = detail.Quantity
                    },
                    RequestType = RequestTypes.POST,
                    SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE
                });

                // A missing response or a missing result counts as failure.
                return response?.Result?.Success ?? false;
            }
        }

        /// <summary>
        /// Updates the details of a branch office cart.
        /// </summary>
        /// <param name="detail">The details of the order item to be updated.</param>
        /// <returns>A boolean indicating whether the update was successful or not.</returns>
        private async Task<bool> UpdateBranchOfficeDetail(OrdersDetailModel detail)
        {
            // BranchOffice must be set, because its id is read here without a null check. The
            // caller reaches this method only when ActiveServiceAndHasBranchOffice is true.
            var response = await _dataSync.Get<bool>(new DataModel<bool>()
            {
                Uri = "api/BranchOfficeCart/UpsertCartItem",
                PostContentParameters = new UpsertCartItemDTO
                {
                    BusinessId = _businessSettings.BusinessId,
                    GroupItemID = detail.GroupItemID,
                    Language = _businessSettings.Language,
                    Quantity = (int)detail.Quantity,
                    BranchOfficeId = _branchOfficeSettings.BranchOffice.BrachOfficeId,
                    ComboItemDetailDTO = [],
                    Comments = detail.Comment,
                    GiftTableId = detail.GiftTableId,
                    Ipaddress = _deviceInfo.Ip ?? string.Empty,
                    OrderId = detail.OrderId,
                    ProductCode = detail.IdReference,
                    ProductType = detail.ProductType,
                    UserId = _infoUser.Id
                },
                RequestType = RequestTypes.POST,
                SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE
            });

            // This endpoint returns a bare bool, and a null response or result gives false.
            return response?.Result ?? false;
        }

        /// <summary>
        /// Order id, coupon and business id are path segments, and the coupon is escaped: a code of
        /// 10% OFF is sent as 10%25%20OFF. A null coupon leaves an empty segment, giving
        /// InsertCoupon/{orderId}//{businessId}.
        /// </summary>
        public async Task<bool> ApplyCoupoCode(string couponCode)
        {
            // The callback is empty, so the outcome comes only from the awaited response.
            var response = await _dataSync.Get<HttpResult>(new DataModel<HttpResult>
            {
                Uri = $"api/Cart/InsertCoupon/{_infoUser.OrderId}/{System.Uri.EscapeDataString(couponCode ?? string.Empty)}/{_businessSettings.BusinessId}",
                RequestType = RequestTypes.POST,
                SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE,
                DataResult = new Action<DataResult<HttpResult>>(result => { })
            });

            return response?.Result?.Success ?? false;
        }

        /// <summary>
        /// Removes the coupon from the current order; only the order id is sent, in the path.
        /// </summary>
        public async Task<bool> DeleteCoupon()
        {
            var response = await _dataSync.Get<HttpResult>(new DataModel<HttpResult>
            {
                Uri = $"api/Cart/DeleteCoupon/{_infoUser.OrderId}",
                RequestType = RequestTypes.POST,
                SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE,
                DataResult = new Action<DataResult<HttpResult>>(result => { })
            });

            return response?.Result?.Success ?? false;
        }

        /// <summary>
        /// Order and route ids go into the path unescaped, and whatever the sync layer placed in
        /// Result is returned as it is.
        /// </summary>
        public async Task<ShippingInformationModel> GetShippingInformationModel(string orderId, string routeId)
        {
            var result = await _dataSync.Get<ShippingInformationModel>(new DataModel<ShippingInformationModel>
            {
                Uri = $"api/Cart/ShippingInformation/{orderId}/{routeId}",
                RequestType = RequestTypes.GET,
                SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE
            });
            return result.Result;
        }

        /// <summary>
        /// Sends the deletion to the service
        /// </summary>
        /// <param name="detail">Detail of the product</param>
        private async Task<bool> ServiceDeleteProduct(OrdersDetailModel detail)
        {
            // Posts the same UpdateCartItemDTO shape as the plain quantity update, with the group
            // item id selecting the line to delete. This method has no branch-office endpoint.
            var response = await _dataSync.Get<HttpResult>(new DataModel<HttpResult>
            {
                Uri = "api/Cart/DeleteItem",
                PostContentParameters = new UpdateCartItemDTO
                {
                    BusinessId = _businessSettings.BusinessId,
                    GroupItemId = detail.GroupItemID,
                    Language = _businessSettings.Language,
                    Quantity = detail.Quantity
                },
                RequestType = RequestTypes.POST,
                SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE,
                DataResult = new Action<DataResult<HttpResult>>(result =>
                {
                    if (result != null)
                    {
                        var success = result.Result?.Success;
                    }
                })
            });

            return response?.Result?.Success ?? false;
        }

        /// <summary>
        /// Synchronizes the cart data with the server.
        /// </summary>
        private async void OnNetworkStatusChanged(object sender, MonitorNetworkEnums.StatusTypes status)
        {
            // Runs on every status change, whatever the new status. As an async void handler, its
            // exceptions do not reach the network monitor.
            await SyncCart();
        }

        /// <summary>
        /// Synchronizes the local cart with the server if there is pending data and no update in progress.
        /// </summary>
        public async Task SyncCart()
        {
            // All three checks must pass: the device is online, something is queued, and
            // PendingUpdate reports false. The && operator short-circuits, so local storage is not
            // queried while offline.
            if (_monitorStatusNetwork.Online && await _cartLocalStorage.HasPendingData() && !await _cartLocalStorage.PendingUpdate())
            {
                // The sync is marked as in process before the post, and DataResult or the error
                // callback clears the mark again.
                await _cartLocalStorage.SetCartSyncInProcess(true);
                // The whole pending queue is posted in one request. Only DataResult, and only on a
                // successful reply, clears the queue.
                await _dataSync.Get<HttpResult>(new DataModel<HttpResult>
                {
                    Uri = "api/Cart/UpdatePendingChanges",
                    PostContentParameters = await _cartLocalStorage.GetPendingData(),
                    RequestType = RequestTypes.POST,
                    SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE,
                    DataResult = new Action<DataResult<HttpResult>>(DataResult),
                    AsyncError = new Action<string>(message =>
                    {
                        // On error the flag is cleared but the pending data is kept, so a later
                        // status change can post it again.
                        _cartLocalStorage.SetCartSyncInProcess(false).RunAsync();
                    })
                });
            }
        }

        /// <summary>
        /// Clears the in-process flag for every reply, including a null reply or a failure. Only
        /// Success == true clears the queued items and reloads the header, so a null Success counts
        /// as failure.
        /// </summary>
        private void DataResult(DataResult<HttpResult> result)
        {
            _cartLocalStorage.SetCartSyncInProcess(false).RunAsync();
            if (result != null)
            {
                var success = result.Result?.Success;
                if (success == true)
                {
                    _cartLocalStorage.ClearPendingUpdateItems();
                    _orderFeed.GetOrderHeader();
                }
            }
        }

        /// <summary>
        /// Adds To car
        /// </summary>
        /// <param name="productCode">Product Code</param>
        /// <param name="quantity">Quantity to add</param>
        /// <param name="productType">Product Type to add</param>
        /// <param name="comments">Comments about the order</param>
        /// <param name="json"></param>
        public async void AddToCart(string productCode, decimal quantity, string productType, string comments, string json = "")
        {
            // The payload is built before the network check. The branch office id falls back to an
            // empty string when the settings or the branch office are missing, and the decimal
            // quantity is kept as given.
            var itemCart = new ItemCartDTO
            {
                BusinessId = _businessSettings.BusinessId,
                CartCookie = _infoUser.OrderId,
                UserEmail = _infoUser.Email,
                Language = _businessSettings.Language,
                ProductCode = productCode,
                ProductType = productType,
                Quantity = quantity,
                ComboExtraJson = json,
                IP = string.Empty,
                Comments = comments,
                BrancOfficeId = _branchOfficeSettings?.BranchOffice?.BrachOfficeId ?? string.Empty
            };
            // The request model is built in both cases but sent only when online.
            var data = GetDataInsertCartItem(itemCart);
            if (_monitorStatusNetwork.Online)
            {
                // When online, OnInsertedItemCart is raised by the callbacks stored in the request
                // model.
                await _dataSync.Get(data);
            }
            else
            {
                // When offline, the item is queued as an Add and success is reported at once,
                // before any server has seen it.
                await _cartLocalStorage.SaveInLocalStorage(itemCart, EnumCart.UpdateTypes.Add, true);
                OnInsertedItemCart?.Invoke(this, true);
            }
            // The header refresh runs after either branch. When online, it runs after the request
            // has been awaited.
            GetOrderHeader();
        }

        /// <summary>
        /// Get the correct source type for inserting a cart item.
        /// </summary>
        /// <param name="itemCart">The item cart data transfer object.</param>
        /// <returns>The data model for inserting the cart item.</returns>
        private DataModel<bool> GetDataInsertCartItem(ItemCartDTO itemCart)
        {
            // Branch-office carts get a BOProductDTO built from the item plus user and branch
            // data. Its combo details are sent empty, so the item's ComboExtraJson is not part of
            // this request.
            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
            {
                // ProductType is mapped by an exact, case-sensitive match: PRODUCT becomes
                // Product, and any other text, including product or null, becomes Combo. The int
                // cast truncates Quantity, so 1.75 becomes 1.
                return new DataModel<bool>
                {
                    RequestType = RequestTypes.POST,
                    SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE,
                    Uri = "api/BranchOfficeCart/InsertCartItem",
                    DataResult = new Action<DataResult<bool>>(DataServiceCart_DataResult),
                    AsyncError = new Action<string>(DataServiceCart_AsyncError),
                    PostContentParameters = new BOProductDTO
                    {
                        BranchOfficeId = _branchOfficeSettings.BranchOffice.BrachOfficeId,
                        BusinessId = _businessSettings.BusinessId,
                        ComboItemDetailDTO = [],
                        Comments = itemCart.Comments,
                        Ipaddress = itemCart.IP,
                        Language = _businessSettings.Language,
                        OrderId = _infoUser.OrderId,
                        ProductCode = itemCart.ProductCode,
                        ProductType = itemCart.ProductType == "PRODUCT" ? ProductType.Product : ProductType.Combo,
                        Quantity = (int)itemCart.Quantity,
                        UserEmail = _infoUser.Email,
                        UserId = _infoUser.Id
                    },
                };
            }

            // Without branch-office service, the ItemCartDTO is posted unchanged to the plain cart
            // endpoint.
            return new DataModel<bool>
            {
                RequestType = RequestTypes.POST,
                SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE,
                Uri = "api/Cart/InsertCartItem",
                DataResult = new Action<DataResult<bool>>(DataServiceCart_DataResult),
                AsyncError = new Action<string>(DataServiceCart_AsyncError),
                PostContentParameters = itemCart
            };
        }

        /// <summary>
        /// Counterpart of UpsertItemAsyn that callers cannot await. It keeps the OnInsertedItemCart
        /// callbacks from GetDataUpsertCartItem instead of replacing them.
        /// </summary>
        public async void UpsertItem(UpsertItemModel item)
        {
            UpsertCartItemDTO itemCart = new UpsertCartItemDTO
            {
                BusinessId = _businessSettings.BusinessId,
                OrderId = _infoUser.OrderId,
                UserId = _infoUser.Id,
                Language = _businessSettings.Language,
                ComboItemDetailDTO = item.Json?.ConvertToItemDetail() ?? new(),
                GiftTableId = item.GiftTableId,
                GroupItemID = item.GroupItemID,
                ProductCode = item.ProductCode,
                ProductType = item.ProductType,
                Quantity = item.Quantity,
                Comments = string.Empty,
                Ipaddress = _deviceInfo.Ip,
                BranchOfficeId = _branchOfficeSettings.BranchOffice?.BrachOfficeId
            };

            var data = GetDataUpsertCartItem(itemCart);

            // The request is sent only when online, and this method writes nothing to local
            // storage; the header refresh below runs in either case.
            if (_monitorStatusNetwork.Online)
            {
                await _dataSync.Get(data);
            }

            GetOrderHeader();
        }

        /// <summary>
        /// Get the appropriate data model for upserting a cart item based on the branch office settings.
        /// </summary>
        /// <param name="itemCart">The item cart data.</param>
        /// <returns>The data model for upserting a cart item with the relevant request type, source type, URI, data result, async error, and post content parameters.</returns>
        private DataModel<bool> GetDataUpsertCartItem(UpsertCartItemDTO itemCart)
        {
            // Both branches post the same UpsertCartItemDTO and differ only in the URI.
            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
            {
                return new DataModel<bool>
                {
                    RequestType = RequestTypes.POST,
                    SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE,
                    Uri = "api/BranchOfficeCart/UpsertCartItem",
                    DataResult = new Action<DataResult<bool>>(DataServiceCart_DataResult),
                    AsyncError = new Action<string>(DataServiceCart_AsyncError),
                    PostContentParameters = itemCart
                };
            }

            return new DataModel<bool>
            {
                RequestType = RequestTypes.POST,
                SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE,
                Uri = "api/Cart/UpsertCartItem",
                DataResult = new Action<DataResult<bool>>(DataServiceCart_DataResult),
                AsyncError = new Action<string>(DataServiceCart_AsyncError),
                PostContentParameters = itemCart
            };
        }

        /// <summary>
        /// Get the number of items in the cart
        /// </summary>
        public void GetItemCount()
        {
            // Returns nothing. The count reaches subscribers through UpdatedItemCount, which is
            // raised from the order feed's header event.
            _orderFeed.GetOrderHeader();
        }

        /// <summary>
        /// Clear the cart from the local storage
        /// </summary>
        public void ClearLocalStorage()
        {
            _cartLocalStorage.ClearLocalStorage();
        }

        /// <summary>
        /// Clears the cart local storage.
        /// </summary>
        public void ClearCartLocalStorage()
        {
            _cartLocalStorage.ClearCartLocalStorage();
        }

        /// <summary>
        /// Get the order header from the cart
        /// </summary>
        public void GetOrderHeader()
        {
            _orderFeed.GetOrderHeader();
        }

        public async Task<OrderModel> GetOrderHeaderAsync()
        {
            return await _orderFeed.GetOrderHeaderAsync();
        }

        /// <summary>
        /// Get the order detail
        /// </summary>
        public void GetOrderDetail()
        {
            _orderFeed.GetOrderDetail();
        }

        /// <summary>
        /// Forwards the detail list with the order feed's sender, then refreshes the cache and the
        /// per-product messages.
        /// </summary>
        private void OnOrderFeed_DetailReady(object sender, List<OrdersDetailModel> orderDetail)
        {
            OrderDetailReady?.Invoke(sender, orderDetail);
            SendOrderDetailMessage(orderDetail);
        }

        private void SendOrderDetailMessage(List<OrdersDetailModel> detail)
        {
            // The cache is replaced, not merged, so a product dropped from the order no longer
            // answers CheckInCart with its old quantity. A null list clears the cache.
            OrderDetail = detail;

            // Only products still in the list get a ProductInCart_ message; products that were
            // removed get none.
            foreach (var item in OrderDetail ?? [])
            {
                _messagingCenter.Send<object, ProductInCart>(this, $"ProductInCart_{item.IdReference}", MapDetail(item));
            }
        }

        /// <summary>
        /// The order of steps matters: subscribers see the header and the count first, then a
        /// detail reload is requested, then the count is saved locally. A null header gives a count
        /// of 0.
        /// </summary>
        private void OrderFeed_OnOrderHeaderReady(object sender, OrderModel orderHeader)
        {
            OrderHeaderReady?.Invoke(sender, orderHeader);
            UpdatedItemCount?.Invoke(this, orderHeader?.ItemCount ?? 0);
            GetOrderDetail();
            _cartLocalStorage.SaveItemCount(orderHeader?.ItemCount ?? 0);
        }
        /// <summary>
        /// A null result, or a null Result, is reported as false.
        /// </summary>
        private void DataServiceCart_DataResult(DataResult<bool> result)
        {
            OnInsertedItemCart?.Invoke(this, result?.Result ?? false);
        }

        private void DataServiceCart_AsyncError(string obj)
        {
            OnInsertedItemCart?.Invoke(this, false);
        }

        /// <summary>
        /// Detaches the handlers the constructor attached to the order feed and the network
        /// monitor, so those sources stop calling into this instance.
        /// </summary>
        public void Dispose()
        {
            if (_orderFeed != null)
            {
                _orderFeed.OnOrderHeaderReady -= OrderFeed_OnOrderHeaderReady;
                _orderFeed.OnOrderDetailReady -= OnOrderFeed_DetailReady;
            }
            _monitorStatusNetwork.OnNetworkStatusChanged -= OnNetworkStatusChanged;
        }

        /// <summary>
        /// Saves the notes for the order.
        /// </summary>
        /// <param name="orderId">The order ID.</param>
        /// <param name="notes">The notes to save.</param>
        public async Task SaveNotes(string orderId, string notes)
        {
            // The notes string is the post body, and the order and user ids are path segments. The
            // response is awaited but not inspected.
            await _dataSync.Get<HttpResult>(new DataModel<HttpResult>
            {
                RequestType = RequestTypes.POST,
                SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE,
                Uri = $"api/Cart/SaveNotes/{orderId}/{_infoUser.Id}",
                PostContentParameters = notes
            });
        }

        /// <summary>
        /// Retrieves the checkout fields.
        /// </summary>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task<CheckoutFieldModel> GetCheckoutFields()
        {
            // The payment-method segment is fixed to CreditCard, so only those checkout fields are
            // requested, for the current business.
            var response = await _dataSync.Get<CheckoutFieldModel>(new DataModel<CheckoutFieldModel>
            {
                Uri = $"api/Checkout/Fields/{_businessSettings.BusinessId}/CreditCard",
                RequestType = RequestTypes.GET,
                SourceType = Shared.Services.Sync.Model.SourceType.WEBAPI_CORE
            });

            return response.Result;
        }
    }
}
