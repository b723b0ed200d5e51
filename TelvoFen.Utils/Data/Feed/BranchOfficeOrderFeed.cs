/*
 * Reads a user's orders, one order and its detail lines, and posts payment method changes and cart
 * stock checks, all through ISync. The three read methods return an empty value when no business
 * is set. They choose their source from network status: online they query the server and store the
 * answer locally, offline they read only the local copy. The payment and stock calls always go to
 * the server and keep no local copy.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.Orders;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.Cart;
using TelvoFen.Shared.Models.Orders;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelvoFen.Utils.Data.Feed
{
    public class BranchOfficeOrderFeed : IBranchOfficeOrderFeed
    {
        private IInfoUser _infoUser;
        private IBusinessSettings _businessSettings;
        private IMonitorStatusNetwork _monitorStatusNetwork;
        private ISync _dataSync;
        public BranchOfficeOrderFeed(ISync dataSync, IMonitorStatusNetwork monitorStatusNetwork, IBusinessSettings businessSettings, IInfoUser infoUser)
        {
            _infoUser = infoUser;
            _businessSettings = businessSettings;
            _monitorStatusNetwork = monitorStatusNetwork;
            _dataSync = dataSync;
        }
        /// <summary>
        /// Offline, only pages already cached under the same key can be returned. The request body
        /// carries the free-text filter, an empty sort and the paging values.
        /// </summary>
        public async Task<List<BranchOfficeUserOrderModel>> GetOrders(string keywords, int pageSize, int pageIndex)
        {
            if (string.IsNullOrEmpty(_businessSettings.BusinessId))
                return new();

            var dataModel = new DataModel<List<BranchOfficeUserOrderModel>>
            {
                Uri = "api/BranchOfficeOrder/UserOrders",
                RequestType = RequestTypes.Post,
                PostContentParameters = new BranchfficeUserOrdersDTO { BusinessId = _businessSettings.BusinessId, Filter = new FilterOrderDTO { FreeText = keywords }, Sort = new SortOrderDTO(), PageIndex = pageIndex, PageSize = pageSize, UserId = _infoUser.Id },
                SourceType = _monitorStatusNetwork.Online ? SourceType.DataBaseAndIndexDb : SourceType.IndexDb,
                LocalStorageName = "Orders" + pageIndex.ToString() + (string.IsNullOrEmpty(keywords) ? string.Empty : "_" + keywords),
                ProtectLocalStorage = true,
                CompressData = true
            };

            var response = await _dataSync.Get(dataModel);
            return response.Result;
        }

        /// <summary>
        /// Returns null, not an empty model, when no business is set. The order is cached under
        /// Orders followed by its id. ValidateSecurityToken is set on this request but not on the
        /// list request.
        /// </summary>
        public async Task<BranchOfficeUserOrderModel> GetOrder(string orderId)
        {
            if (string.IsNullOrEmpty(_businessSettings.BusinessId))
                return null;

            var dataModel = new DataModel<BranchOfficeUserOrderModel>
            {
                Uri = $"api/BranchOfficeOrder/Single/{orderId}/{_businessSettings.BusinessId}/{_infoUser.Id}",
                RequestType = RequestTypes.Get,
                SourceType = _monitorStatusNetwork.Online ? SourceType.DataBaseAndIndexDb : SourceType.IndexDb,
                LocalStorageName = "Orders" + orderId,
                ProtectLocalStorage = true,
                ValidateSecurityToken = true,
                CompressData = true
            };

            var response = await _dataSync.Get(dataModel);

            return response.Result;
        }

        /// <summary>
        /// Detail lines are cached per order under OrderDetail plus the order id, compressed like
        /// the order list.
        /// </summary>
        public async Task<List<BranchOfficeOrderDetailModel>> GetOrderDetail(string orderId)
        {
            if (string.IsNullOrEmpty(_businessSettings.BusinessId))
                return new List<BranchOfficeOrderDetailModel>();

            var dataModel = new DataModel<List<BranchOfficeOrderDetailModel>>
            {
                Uri = $"api/BranchOfficeOrder/OrderDetail/{orderId}",
                RequestType = RequestTypes.Get,
                SourceType = _monitorStatusNetwork.Online ? SourceType.DataBaseAndIndexDb : SourceType.IndexDb,
                LocalStorageName = "OrderDetail" + orderId,
                ProtectLocalStorage = true,
                CompressData = true
            };

            var response = await _dataSync.Get(dataModel);

            return response.Result;
        }

        /// <summary>
        /// Every identifier travels in the URL path, including the user's email. The method returns
        /// false when the server gives no result or a result without success.
        /// </summary>
        public async Task<bool> UpdatePaymentMethod(string orderId, string creditCardId, string branchOfficeId)
        {
            var dataModel = new DataModel<HttpResult>
            {
                Uri = $"api/BranchOfficeOrder/UpdatePaymentMethod/{_businessSettings.BusinessId}/{_infoUser.Email}/{creditCardId}/{orderId}/{branchOfficeId}",
                RequestType = RequestTypes.Post,
                SourceType = SourceType.DataBase
            };

            var response = await _dataSync.Get(dataModel);

            return response.Result?.Success ?? false;
        }

        /// <summary>
        /// The cart checked is the one identified by the user's OrderId, together with the given
        /// branch office and the business language. The server's model is returned as is.
        /// </summary>
        public async Task<StockValidationModel> StockValidation(string branchOfficeId)
        {
            var dataModel = new DataModel<StockValidationModel>()
            {
                Uri = $"api/BranchOfficeCart/StockValidation/{_infoUser.OrderId}/{_infoUser.Id}/{_businessSettings.BusinessId}/{branchOfficeId}/{_businessSettings.Language}",
                RequestType = RequestTypes.Get,
                SourceType = SourceType.DataBase
            };

            var response = await _dataSync.Get(dataModel);

            return response.Result;
        }
    }
}
