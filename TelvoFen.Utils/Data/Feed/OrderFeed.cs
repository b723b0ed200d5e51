/*
 * Builds requests for order data and sends them through the ISync layer, choosing between
 * branch-office cart endpoints and plain order endpoints depending on whether the branch-office
 * service is active. Two long-lived DataModel objects, one for the current order header and one
 * for its detail, are reused: the Prepare methods rewrite their Uri and SourceType before each
 * fetch, and their result and error handlers raise OnOrderHeaderReady and OnOrderDetailReady.
 * Header results first pass through SetShippingAmount, which can rewrite the shipping amount on
 * both the order and IOrderData before subscribers see it. The current order is identified by
 * _infoUser.OrderId, which GenerateOrderId obtains from the server or local storage. The remaining
 * public methods are stateless helpers that interpret status and payment fields and turn codes
 * into localized labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Constants.Orders;
using TelvoFen.Shared.DTO.Cart;
using TelvoFen.Shared.DTO.DeliveryArea;
using TelvoFen.Shared.DTO.Requests;
using TelvoFen.Shared.Exceptions;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Orders;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Checkout;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Utils.Data.LocalStorage;

namespace TelvoFen.Utils.Data.Feed
{
    public class OrderFeed : IOrderFeed
    {
        /// <summary>
        /// These two values serve both as the PaymentType codes matched in GetPaymentMethod and as
        /// the localization keys passed to the localization service there.
        /// </summary>
        public const string CashOnDelivery = "CashOnDelivery";
        public const string BankTransferPayment = "BankTransferPayment";

        private readonly ILocalizationService _localizationService;
        
        private IOrderData _orderData;
        private IBranchOfficeSettings _branchOfficeSettings;
        public ISync _dataSync;
        public IMonitorStatusNetwork _monitorStatusNetwork;
        public IBusinessSettings _businessSettings;
        public IInfoUser _infoUser;
        public LocalStorageUser _localStorageUser;
        
        /// <summary>
        /// Shared request for the current order header; PrepareDataServiceOrder overwrites its Uri
        /// and SourceType on every fetch, so it always reflects the latest user, order and branch
        /// settings.
        /// </summary>
        public DataModel<OrderModel> _dataServiceOrder;
        public DataModel<List<OrdersDetailModel>> _dataServiceOrderDetail;
        
        public event EventHandler<OrderModel> OnOrderHeaderReady;
        public event EventHandler<List<OrdersDetailModel>> OnOrderDetailReady;
        
        public OrderFeed(ISync dataSync, 
            ILocalizationService localizationService,
            IMonitorStatusNetwork monitorStatusNetwork,
            IBusinessSettings businessSettings, 
            IBranchOfficeSettings branchOfficeSettings,
            IOrderData orderData,
            IInfoUser infoUser,
            LocalStorageUser localStorageUser)
        {
            _localizationService = localizationService;

            _orderData = orderData;
            _branchOfficeSettings = branchOfficeSettings;
            _dataSync = dataSync;
            _monitorStatusNetwork = monitorStatusNetwork;
            _businessSettings = businessSettings;
            _infoUser = infoUser;
            _localStorageUser = localStorageUser;

            // Header results and errors are routed to DataServiceOrder_DataResult and
            // DataServiceOrder_AsyncError; this model also asks for security token validation and
            // keeps the default cache strategy.
            _dataServiceOrder = new DataModel<OrderModel>()
            {
                LocalStorageName = "Order",
                ProtectLocalStorage = true,
                ValidateSecurityToken = true,
                DataResult = DataServiceOrder_DataResult,
                AsyncError = DataServiceOrder_AsyncError
            };
            
            // The detail model uses a database-first cache with a 3 second duration and, unlike
            // the header model, does not set token validation.
            _dataServiceOrderDetail = new DataModel<List<OrdersDetailModel>>()
            {
                LocalStorageName = "OrderDetail",
                ProtectLocalStorage = true,
                DataResult = DataServiceOrderDetail_DataResult,
                AsyncError = DataServiceOrderDetail_AsyncError,
                CacheStrategy = CacheStrategy.DatabaseFirst,
                CacheDuration = TimeSpan.FromSeconds(3)
            };
        }

        /// <summary>
        /// Returns an empty list when no business is configured, and a null Result is also turned
        /// into an empty list; the URI carries the user id and business id.
        /// </summary>
        public async Task<List<OrderModel>> GetUserOrder()
        {
            if (string.IsNullOrEmpty(_businessSettings.BusinessId))
            {
                return new List<OrderModel>();
            }

            var result = await _dataSync.Get<List<OrderModel>>(new DataModel<List<OrderModel>>
            {
                Uri = "api/Order/OrdersUser/" + _infoUser.Id + "/" + _businessSettings.BusinessId,
                RequestType = RequestTypes.Post,
                SourceType = SourceType.NetworksAndLocalDatabase
            }, back: false);

            return result.Result ?? new List<OrderModel>();
        }

        /// <summary>
        /// Fire-and-forget: the header reaches callers only through OnOrderHeaderReady. If the
        /// business id, user id or order id is empty it returns without raising any event, so
        /// subscribers waiting on it get nothing.
        /// </summary>
        public void GetOrderHeader()
        {
            if (string.IsNullOrEmpty(_businessSettings.BusinessId))
            {
                return;
            }
            if (string.IsNullOrEmpty(_infoUser.Id))
            {
                return;
            }
            if (string.IsNullOrEmpty(_infoUser.OrderId))
            {
                return;
            }
            
            PrepareDataServiceOrder();
            _dataSync.Get<OrderModel>(_dataServiceOrder, back: false).RunAsync();
        }
        
        /// <summary>
        /// Awaited counterpart of GetOrderHeader with the same three guards, returning null instead
        /// of silently skipping; it reuses the shared header model and its settings.
        /// </summary>
        public async Task<OrderModel> GetOrderHeaderAsync()
        {
            if (string.IsNullOrEmpty(_businessSettings.BusinessId))
            {
                return null;
            }
            if (string.IsNullOrEmpty(_infoUser.Id))
            {
                return null;
            }
            if (string.IsNullOrEmpty(_infoUser.OrderId))
            {
                return null;
            }
            
            PrepareDataServiceOrder();
            _dataServiceOrder.SourceType = _monitorStatusNetwork.Online ? SourceType.Networks : SourceType.LocalDatabase;
            
            var result = await _dataSync.Get<OrderModel>(_dataServiceOrder, back: false);
            return result?.Result;
        }
        
        /// <summary>
        /// Only the business id is checked here, so the detail URI is built even when
        /// _infoUser.OrderId is empty; the result arrives through OnOrderDetailReady.
        /// </summary>
        public void GetOrderDetail()
        {
            if (string.IsNullOrEmpty(_businessSettings.BusinessId))
            {
                return;
            }
            
            PrepareDateServiceOrderDetail();
            _dataSync.Get<List<OrdersDetailModel>>(_dataServiceOrderDetail, back: false).RunAsync();
        }

        /// <summary>
        /// Reads the stored order id, asks the server to validate it for this user and business,
        /// and keeps whatever OrderId the server returns. For example, a stored id with a null or
        /// blank server answer falls back to a new id from RefreshOrderId. The chosen id is saved
        /// to local storage without awaiting, then returned.
        /// </summary>
        public async Task<string> GenerateOrderId()
        {
            var orderId = await _localStorageUser.GetCurrentOrderId();
            var response = await _dataSync.Get<ValidateOrderModel>(new DataModel<ValidateOrderModel>
            {
                Uri = $"api/Order/ValidateOrder/{orderId}/{_infoUser.Id}/{_businessSettings.BusinessId}",
                RequestType = RequestTypes.Post,
                SourceType = SourceType.NetworksAndLocalDatabase
            }, back: false);

            orderId = response.Result?.OrderId;
            if (string.IsNullOrEmpty(orderId?.Trim()))
            {
                orderId = _localStorageUser.RefreshOrderId();
            }

            _localStorageUser.SaveOrderId(orderId).RunAsync();
            return orderId;
        }
        
        /// <summary>
        /// Unlike GetOrderDetail there is no business-id guard; the shared detail model is prepared
        /// and awaited directly, and a null response yields null.
        /// </summary>
        public async Task<List<OrdersDetailModel>> GetOrderDetailAsync()
        {
            PrepareDateServiceOrderDetail();
            _dataServiceOrderDetail.SourceType = _monitorStatusNetwork.Online ? SourceType.Networks : SourceType.LocalDatabase;
            
            var result = await _dataSync.Get<List<OrdersDetailModel>>(_dataServiceOrderDetail, back: false);
            return result?.Result;
        }

        /// <summary>
        /// Generates and assigns an order id only when the user has none, so an existing id is
        /// never replaced.
        /// </summary>
        private async Task SetOrderId()
        {
            if (string.IsNullOrEmpty(_infoUser.OrderId))
            {
                _infoUser.OrderId = await GenerateOrderId();
            }
        }

        /// <summary>
        /// Builds a fresh request per call rather than using the shared detail model; the URI holds
        /// only the given order id, choosing the branch-office SimpleDetail endpoint when that
        /// service is active. A null Result becomes an empty list.
        /// </summary>
        public async Task<List<OrdersDetailModel>> GetOrderDetailAsync(string orderId)
        {
            var uri = string.Empty;
            if (string.IsNullOrEmpty(_businessSettings.BusinessId))
            {
                return new List<OrdersDetailModel>();
            }
            
            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
            {
                uri = $"api/BranchOfficeCart/SimpleDetail/{orderId}";
            }
            else
            {
                uri = $"api/Order/OrderDetail/{orderId}";
            }
            
            var result = await _dataSync.Get<List<OrdersDetailModel>>(new DataModel<List<OrdersDetailModel>>
            {
                Uri = uri,
                RequestType = RequestTypes.Post,
                SourceType = SourceType.NetworksAndLocalDatabase
            }, back: false);

            return result.Result ?? new List<OrdersDetailModel>();
        }

        /// <summary>
        /// Returns the Result as received, which can be null.
        /// </summary>
        public async Task<OrderModel> SingleOrder(string orderId)
        {
            var result = await _dataSync.Get<OrderModel>(new DataModel<OrderModel>
            {
                Uri = $"api/Order/SingleOrder/{orderId}",
                RequestType = RequestTypes.Post,
                SourceType = SourceType.NetworksAndLocalDatabase
            }, back: false);
            
            return result.Result;
        }
        
        /// <summary>
        /// Property names are joined with "|" into one path segment; for example order "X1" with
        /// "Status" and "Total" gives api/Order/OrderProperties/X1/Status|Total. With no names the
        /// segment is empty.
        /// </summary>
        public async Task<OrderModel> GetOrderProperties(string orderId, params string[] propertyName)
        {
            var properties = string.Join("|", propertyName);
            var result = await _dataSync.Get<OrderModel>(new DataModel<OrderModel>
            {
                Uri = $"api/Order/OrderProperties/{orderId}/{properties}",
                RequestType = RequestTypes.Post,
                SourceType = SourceType.NetworksAndLocalDatabase
            }, back: false);
            
            return result.Result;
        }

        /// <summary>
        /// Online it reads both local database and network, offline only the local database,
        /// caching under the fixed name "StatusOrders".
        /// </summary>
        public async Task<List<OrdersStatusModel>> GetAllStatus()
        {
            var result = await _dataSync.Get<List<OrdersStatusModel>>(new DataModel<List<OrdersStatusModel>>
            {
                Uri = $"api/Order/OrderStatus/All/{_businessSettings.BusinessId}/{_businessSettings.Language}",
                RequestType = RequestTypes.Post,
                SourceType = _monitorStatusNetwork.Online ? SourceType.LocalDatabaseAndNetworks : SourceType.LocalDatabase,
                LocalStorageName = "StatusOrders"
            }, back: false);
            
            return result.Result;
        }

        /// <summary>
        /// The cache name appends the order id so each order keeps its own status list; a null
        /// orderType leaves the last path segment empty.
        /// </summary>
        public async Task<List<OrdersStatusModel>> GetInfoOrderStatus(string orderId, string orderType = null)
        {
            var result = await _dataSync.Get<List<OrdersStatusModel>>(new DataModel<List<OrdersStatusModel>>
            {
                Uri = $"api/Order/InfoOrderStatus/{_businessSettings.BusinessId}/{_businessSettings.Language}/{orderId}/{orderType}",
                RequestType = RequestTypes.Post,
                SourceType = _monitorStatusNetwork.Online ? SourceType.LocalDatabaseAndNetworks : SourceType.LocalDatabase,
                LocalStorageName = "StatusOrders" + orderId
            }, back: false);
            
            return result.Result;
        }

        #region Private Methods

        /// <summary>
        /// The branch-office URI carries business, branch office, order, user and language; the
        /// other form uses order id, user email, business and a literal "true". Online selects
        /// network only, offline the local database only.
        /// </summary>
        private void PrepareDataServiceOrder()
        {
            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
            {
                _dataServiceOrder.Uri = $"api/BranchOfficeCart/OrderHeader/{_businessSettings.BusinessId}/{_branchOfficeSettings.BranchOffice.BrachOfficeId}/{_infoUser.OrderId}/{_infoUser.Id}/{_businessSettings.Language}";
            }
            else
            {
                _dataServiceOrder.Uri = $"api/Order/OrderHeader/{_infoUser.OrderId}/{_infoUser.Email}/{_businessSettings.BusinessId}/true";
            }

            _dataServiceOrder.SourceType = _monitorStatusNetwork.Online ? SourceType.Networks : SourceType.LocalDatabase;
        }

        /// <summary>
        /// Preparar Stream para que traiga todos los detalles 
        /// </summary>
        private void PrepareDateServiceOrderDetail()
        {
            // Parameter order differs between the two endpoints: the branch-office one puts the
            // branch office id after the order id, the other goes straight to business and
            // language.
            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
            {
                _dataServiceOrderDetail.Uri = $"api/BranchOfficeCart/Orderdetail/{_infoUser.OrderId}/{_branchOfficeSettings.BranchOffice.BrachOfficeId}/{_businessSettings.BusinessId}/{_businessSettings.Language}";
            }
            else
            {
                _dataServiceOrderDetail.Uri = $"api/Order/OrderDetail/{_infoUser.OrderId}/{_businessSettings.BusinessId}/{_businessSettings.Language}";
            }

            _dataServiceOrderDetail.SourceType = _monitorStatusNetwork.Online ? SourceType.Networks : SourceType.LocalDatabase;
        }

        /// <summary>
        /// Raises the header event with null so subscribers can tell a failed fetch from a loaded
        /// order.
        /// </summary>
        private void DataServiceOrder_AsyncError(string message)
        {
            Console.WriteLine("Error DataServiceOrderDetail_AsyncError: " + message);
            OnOrderHeaderReady?.Invoke(this, null);
        }

        /// <summary>
        /// The event is raised in the callback given to RunAsync after SetShippingAmount, so
        /// subscribers receive the order with its shipping amount already adjusted.
        /// </summary>
        private void DataServiceOrder_DataResult(DataResult<OrderModel> result)
        {
            SetShippingAmount(result.Result).RunAsync(() =>
            {
                OnOrderHeaderReady?.Invoke(this, result.Result);
            });
        }
        
        /// <summary>
        /// Leaves the order untouched when offline, when the branch-office service is inactive or
        /// when the order is null; pickup sets shipping to zero. Otherwise the route price is
        /// applied to both the order and IOrderData, then reduced by the policy percentage.
        /// Example: route price 50 with PercentageDiscount 0.2 gives a discount of 10 and a final
        /// amount of 40.
        /// </summary>
        public async Task SetShippingAmount(OrderModel order, DateTime? deliveryDate = null, string creditCardId = null)
        {
            if (!_monitorStatusNetwork.Online)
                return;

            if (!_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
                return;
            
            if (order == null)
                return;

            if (_branchOfficeSettings.IsPickup) 
            {
                order.ShippingAmount = 0;
                return;
            }
            
            // The discount policy is based on the subtotal before discounts, and it is fetched
            // before the route; both calls are awaited in sequence.
            PolicyDiscountDTO policy = await PolicyShippingDiscount(order.SubTotalWithoutDiscount, deliveryDate, creditCardId);
            DeliveryRouteDTO deliveryRoute = await DeliveryRoute();
            
            // Only a user with an address and no route raises an error; without an address a
            // missing route simply results in zero shipping.
            if (_branchOfficeSettings.UserAddress != null && deliveryRoute == null)
            {
                throw new DeliveryRouteNotFound("Error al obtener la tarifa de envío");
            }
            
            order.ShippingAmount = _orderData.ShippingAmount = deliveryRoute?.ShippingAmount ?? 0;
            
            // The discount is applied only when the policy grants it and there is a positive
            // amount to reduce, so a zero route price stays zero.
            if (policy?.Discount == true && _orderData.ShippingAmount > 0)
            {
                decimal shippingAmountDiscount = _orderData.ShippingAmount * policy.PercentageDiscount;
                _orderData.ShippingAmount = order.ShippingAmount = _orderData.ShippingAmount - shippingAmountDiscount;
            }
        }

        /// <summary>
        /// Unlike the header error handler, this one raises an empty list rather than null.
        /// </summary>
        private void DataServiceOrderDetail_AsyncError(string message)
        {
            Console.WriteLine("Error DataServiceOrderDetail_AsyncError: " + message);
            OnOrderDetailReady?.Invoke(this, new List<OrdersDetailModel>());
        }

        /// <summary>
        /// Passes the Result on unchanged, so subscribers can still receive null.
        /// </summary>
        private void DataServiceOrderDetail_DataResult(DataResult<List<OrdersDetailModel>> result)
        {
            OnOrderDetailReady?.Invoke(this, result.Result);
        }

        /// <summary>
        /// A null Result is replaced by an empty OrderEmailNotification.
        /// </summary>
        public async Task<OrderEmailNotification> GetOrderEmailNotification(string orderId)
        {
            var result = await _dataSync.Get<OrderEmailNotification>(new DataModel<OrderEmailNotification>
            {
                Uri = "api/Order/OrderNotification/" + orderId,
                RequestType = RequestTypes.Post,
                SourceType = SourceType.NetworksAndLocalDatabase
            }, back: false);
            
            return result.Result ?? new OrderEmailNotification();
        }

        /// <summary>
        /// Sends the order, user, business and language in the body of a PUT; a null response
        /// yields false.
        /// </summary>
        public async Task<bool> Reorder(string orderId)
        {
            var result = await _dataSync.Get<bool>(new DataModel<bool>
            {
                Uri = "api/Order/Reorder",
                RequestType = RequestTypes.Put,
                PostContentParameters = new ReorderRequestDto
                {
                    OrderId = orderId,
                    UserId = _infoUser.Id,
                    BusinessId = _businessSettings.BusinessId,
                    Language = _businessSettings.Language
                },
                SourceType = SourceType.NetworksAndLocalDatabase
            }, back: false);

            return result?.Result ?? false;
        }

        /// <summary>
        /// When no delivery date is given the current local time is sent; the user, card and total
        /// go in the PUT body.
        /// </summary>
        public async Task<PolicyDiscountDTO> PolicyShippingDiscount(decimal total, DateTime? deliveryDate = null, string creditCardId = null)
        {
            var deliveryDateValue = deliveryDate ?? DateTime.Now;
            
            var response = await _dataSync.Get<PolicyDiscountDTO>(new DataModel<PolicyDiscountDTO>
            {
                Uri = $"api/BranchOfficeCart/ZenleZoPolicyDiscount",
                RequestType = RequestTypes.Put,
                PostContentParameters = new ShippingPolicyDTO
                {
                    UserId = _infoUser.Id,
                    CreditCardId = creditCardId,
                    Total = total,
                    DeliveryDate = deliveryDateValue
                },
                SourceType = SourceType.NetworksAndLocalDatabase
            }, back: false);

            return response.Result;
        }

        /// <summary>
        /// The route is looked up from the branch office coordinates, business, delivery area and
        /// branch office id, so BranchOffice must be set before this is called.
        /// </summary>
        public async Task<DeliveryRouteDTO> DeliveryRoute()
        {
            var result = await _dataSync.Get<DeliveryRouteDTO>(new DataModel<DeliveryRouteDTO>
            {
                Uri = $"api/DeliveryArea/Route/{_branchOfficeSettings.BranchOffice.Latitude}/{_branchOfficeSettings.BranchOffice.Longitude}/{_businessSettings.BusinessId}/{_branchOfficeSettings.BranchOffice.DeliveryAreaId}/{_branchOfficeSettings.BranchOffice.BrachOfficeId}",
                RequestType = RequestTypes.Post,
                SourceType = SourceType.NetworksAndLocalDatabase
            }, back: false);
            
            return result.Result;
        }

        /// <summary>
        /// Picks the pending-bill status by order type, then compares list positions. Billed means
        /// the current status equals the pending one, no pending status is configured, or the
        /// current position is not below the pending one. A status missing from the list counts as
        /// -1. Example: pending at 3 and current at 5 gives true, current at 2 gives false, and an
        /// unlisted pending status (-1) makes any order count as billed.
        /// </summary>
        public bool OrderIsBilled(OrderModel order, List<OrdersStatusModel> statusOrder)
        {
            try
            {
                var statusPending = order.OrderType == "OrderPicking"
                    ? _businessSettings.CustomFields.PickupPendingBillStatu
                    : _businessSettings.CustomFields.DeliveryPendingBillStatu;
                
                var orderPending = statusOrder.Find(statu => statu.Code.Equals(statusPending,StringComparison.InvariantCultureIgnoreCase))?.Order ?? -1;
                // With the CustomOrderStatus feature the custom status is used instead of the
                // standard one, both here and in the equality test below.
                var orderStatus = statusOrder.Find(statu => statu.Code.Equals(_businessSettings.HasFeature("CustomOrderStatus") ? order.CustomStatus : order.Status,StringComparison.InvariantCultureIgnoreCase))?.Order ?? -1;
                
                // The current status is compared first, so a null current status throws and the
                // catch returns false, even when no pending status is configured.
                return (_businessSettings.HasFeature("CustomOrderStatus") ? order.CustomStatus : order.Status).Equals(statusPending,StringComparison.InvariantCultureIgnoreCase) ||
                       string.IsNullOrEmpty(statusPending) ||
                       !(orderStatus < orderPending);
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Same rule as the OrderModel overload, applied to a branch-office order.
        /// </summary>
        public bool OrderIsBilled(BranchOfficeOrderModel order, List<OrdersStatusModel> statusOrder)
        {
            try
            {
                var statusPending = order.OrderType == "OrderPicking"
                    ? _businessSettings.CustomFields.PickupPendingBillStatu
                    : _businessSettings.CustomFields.DeliveryPendingBillStatu;
                
                var orderPending = statusOrder.Find(statu => statu.Code.Equals(statusPending,StringComparison.InvariantCultureIgnoreCase))?.Order ?? -1;
                var orderStatus = statusOrder.Find(statu => statu.Code.Equals(_businessSettings.HasFeature("CustomOrderStatus") ? order.CustomStatus : order.Status,StringComparison.InvariantCultureIgnoreCase))?.Order ?? -1;
                
                return (_businessSettings.HasFeature("CustomOrderStatus") ? order.CustomStatus : order.Status).Equals(statusPending,StringComparison.InvariantCultureIgnoreCase) ||
                       string.IsNullOrEmpty(statusPending) ||
                       !(orderStatus < orderPending);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A null IsCanceled counts as not cancelled; the "Canceled" status check is
        /// case-sensitive.
        /// </summary>
        public bool InProcess(BranchOfficeUserOrderModel order)
        {
            return !order.Order.IsCanceled.GetValueOrDefault() && order.Order.Status != "Canceled";
        }
        
        /// <summary>
        /// True only for an active online-paid order whose payment failed or has no card.
        /// </summary>
        public bool UpdatePaymentCard(BranchOfficeUserOrderModel order)
        {
            return InProcess(order) &&
                   IsOnlinePay(order) &&
                   (IsTransactionFail(order) ||
                    IsMissingCard(order));
        }

        /// <summary>
        /// Case-insensitive match on the payment status; a null status gives false.
        /// </summary>
        public bool IsChangePaymentMethod(BranchOfficeUserOrderModel order)
        {
            return order.Order.PaymentStatus?.Equals("ChangePaymentMethod", StringComparison.InvariantCultureIgnoreCase)??false;
        }

        /// <summary>
        /// A missing PickupOrder gives false.
        /// </summary>
        public bool IsOnlinePay(BranchOfficeUserOrderModel order)
        {
            return order.PickupOrder?.PaymentType == PaymentMethod.PayOnline;
        }

        public bool IsTransactionFail(BranchOfficeUserOrderModel order)
        {
            return order.Order.PaymentStatus?.Equals("TransactionFail", StringComparison.InvariantCultureIgnoreCase)??false;
        }

        public bool IsMissingCard(BranchOfficeUserOrderModel order)
        {
            return order.Order.PaymentStatus?.Equals("MissingCard", StringComparison.InvariantCultureIgnoreCase)??false;
        }

        /// <summary>
        /// Known order types map to localized labels; any other value is returned unchanged.
        /// </summary>
        public string GetDeliveryTypeName(string orderType)
        {
            switch (orderType)
            {
                case "OrderDelivery":
                    return _localizationService.GetString("Delivery");
                case "OrderPicking":
                    return _localizationService.GetString("Pickup");
                default:
                    return orderType;
            }
        }

        /// <summary>
        /// Returns "-" when there is no pickup data or the payment type is neither of the two
        /// constants.
        /// </summary>
        public string GetPaymentMethod(OrderModel order)
        {
            if (order.PickupOrder == null)
                return "-";
            
            return order.PickupOrder.PaymentType switch
            {
                CashOnDelivery => _localizationService.GetString(OrderFeed.CashOnDelivery),
                BankTransferPayment => _localizationService.GetString(OrderFeed.BankTransferPayment),
                _ => "-"
            };
        }

        /// <summary>
        /// Null and DateTime.MinValue both show as "-"; other values use day/month/year with a
        /// 12-hour clock and AM/PM marker.
        /// </summary>
        public string GetPickupDateTime(DateTime? datetime)
        {
            return datetime == null || datetime == DateTime.MinValue ? "-" : datetime?.ToString("dd/MM/yyyy hh:mm tt");
        }

        /// <summary>
        /// Only the two listed names are localized; others use the user's property name, falling
        /// back to the raw name when that is null.
        /// </summary>
        public string GetPropertyName(string name, string userPropertyName)
        {
            switch (name)
            {
                case "TransferTypeDescription":
                    return _localizationService.GetString(name);
                case "AuthCode":
                    return _localizationService.GetString(name);
                default:
                    return userPropertyName ?? name;
            }
        }


        #endregion
    }
}
