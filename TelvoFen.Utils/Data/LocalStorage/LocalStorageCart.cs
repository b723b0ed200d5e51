/*
 * Keeps a shopping cart in local storage: it records cart changes as pending items, rebuilds the
 * order detail lines and header totals from them, and exposes that pending data and a sync flag to
 * callers. SaveInLocalStorage drives the flow: it loads the order header and pending list, applies
 * the create, update or delete, writes the list back, replays every pending item into the detail
 * lines, then recomputes header totals and the mini-cart count. The keys "UpdatePendingItems",
 * "OrderDetail", "Order" and "NavCartCount" are the state shared between these steps. Clear
 * methods remove these keys, alone or with user session data.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.LocalStorage
{

    public class LocalStorageCart
    {
        /// <summary>
        /// The storage service and the two feeds can be replaced after construction; business
        /// settings and user info stay fixed for the object's lifetime.
        /// </summary>
        public ILocalStorageService LocalStorageService { get; set; }
        public IOrderFeed OrderFeed { get; set; }
        public IProductsFeed ProductsFeed { get; set; }
        public IBusinessSettings BusinessSettings { get; }
        public IInfoUser InfoUser { get; }


        public LocalStorageCart(ILocalStorageService localStorageService, IOrderFeed orderFeed, IProductsFeed productsFeed,
                                IBusinessSettings businessSettings, IInfoUser infoUser)

        {
            LocalStorageService = localStorageService;
            OrderFeed = orderFeed;
            ProductsFeed = productsFeed;
            BusinessSettings = businessSettings;
            InfoUser = infoUser;
        }

        /// <summary>
        /// Steps run in a fixed order because each reads what the previous one wrote: detail lines
        /// are rebuilt from the updated pending list, and header totals from those lines. With
        /// upsert true, a create or update adds the incoming quantity to the quantity already in
        /// the order; with false it replaces it.
        /// </summary>
        public async Task SaveInLocalStorage(ItemCartDTO itemCart, EnumCart.UpdateTypes updateType, bool upsert = true)
        {
            // When no header is stored yet, a new one is built from the current business and user,
            // so later steps always have an order id to attach lines to.
            var orderHeader = await this.OrderFeed.GetOrderHeaderAsync() ?? CreateOrder();
            var items = await GetPendingItems();

            switch (updateType)
            {
                case EnumCart.UpdateTypes.Create:
                case EnumCart.UpdateTypes.Update:
                    await UpsertItemInLocalStorage(orderHeader, items, itemCart, upsert);
                    break;
                case EnumCart.UpdateTypes.Delete:
                    DeleteProducts(itemCart, items);
                    break;
            }

            // The pending list is written back before details are rebuilt; the returned task is
            // discarded, so this method does not wait for the write.
            _ = this.LocalStorageService.SetItem("UpdatePendingItems", items, false, false);

            List<OrdersDetailModel> ordersDetails = await UpdateOrderDetail(orderHeader, items);

            UpdateOrderHeader(orderHeader, ordersDetails);
            // Must follow UpdateOrderHeader, since the mini-cart count is read from the ItemCount
            // it just computed.
            UpdateItemQuantity(orderHeader);
        }

        private OrderModel CreateOrder()
        {
            return new OrderModel()
            {
                BusinessId = BusinessSettings.BusinessId,
                UserEmail = InfoUser.Email,
                UserId = InfoUser.Id,
                OrderId = InfoUser.OrderId,
                Created = DateTime.Now,
                LastModified = DateTime.Now,
            };

        }


        /// <summary>
        /// Records a removal rather than deleting the entry: an existing pending item is set to
        /// quantity zero and marked Delete, and if none exists a new Delete entry is added, so the
        /// removal is still replayed by UpdateOrderDetail and sent with the pending data.
        /// </summary>
        internal void DeleteProducts(ItemCartDTO item, List<UpdatePendingItems> items)
        {
            UpdatePendingItems? delete_item;

            // Combos are matched on both product code and GroupItemId, because one combo product
            // can appear as several lines with different extras; other products are matched by
            // code alone.
            if (item.ProductType == "COMBO")
            {
                delete_item = items.Find(_item => _item.ItemCart.ProductCode == item.ProductCode && _item.ItemCart.GroupItemId == item.GroupItemId);
            }
            else
            {
                delete_item = items.Find(_item => _item.ItemCart.ProductCode == item.ProductCode);
            }
            if (delete_item != null)
            {
                delete_item.ItemCart.Quantity = 0;
                delete_item.UpdateDate = DateTime.Now;
                delete_item.UpdateType = EnumCart.UpdateTypes.Delete;
            }
            else
            {
                items.Add(new UpdatePendingItems
                {
                    ItemCart = item,
                    UpdateDate = DateTime.Now,
                    UpdateType = EnumCart.UpdateTypes.Delete
                });
            }
        }

        /// <summary>
        /// A missing key yields an empty list, so callers never receive null.
        /// </summary>
        private async Task<List<UpdatePendingItems>> GetPendingItems()
        {
            // Acceder al localStorage
            var updateItems = await LocalStorageService.GetItemAsync<List<UpdatePendingItems>>("UpdatePendingItems");

            var itemsUpdate = updateItems ?? new List<UpdatePendingItems>();
            return itemsUpdate;
        }

        /// <summary>
        /// Replays every pending item, not only the latest change, against the stored detail lines,
        /// then saves and returns the result. Pending items whose product is not found in local
        /// data are skipped and leave their line untouched.
        /// </summary>
        private async Task<List<OrdersDetailModel>> UpdateOrderDetail(OrderModel orderHeader, List<UpdatePendingItems> items)
        {
            var orderDetails = await OrderFeed.GetOrderDetailAsync() ?? new List<OrdersDetailModel>();

            foreach (var item in items)
            {
                ProductModel? product = await ProductsFeed.FindDetailInLocalDataAsync(item.ItemCart.ProductCode);

                if (product != null)
                {
                    OrdersDetailModel? p;
                    // Group matching for combos applies only when the product reports
                    // ComboIsModifiable; otherwise the first line with the same product code is
                    // reused.
                    if (item.ItemCart.ProductType == "COMBO" && product.ComboIsModifiable)
                    {
                        p = orderDetails.Find(d => d.IdReference == item.ItemCart.ProductCode && d.GroupItemID == item.ItemCart.GroupItemId);
                    }
                    else
                    {
                        p = orderDetails.Find(d => d.IdReference == item.ItemCart.ProductCode);
                    }

                    switch (item.UpdateType)
                    {
                        case EnumCart.UpdateTypes.Create:
                        case EnumCart.UpdateTypes.Update:
                            if (p != null)
                            {
                                p.UnitPriceAmount = product.Price;
                                p.QtyGeneralProduct = product.Quantity;
                                p.Quantity = item.ItemCart.Quantity;
                                // DiscountValue serves as the discounted unit price: with Price
                                // 10, DiscountValue 8 and BusinessTax 0.15, the unit discount is 2
                                // and the unit tax is 8 × 0.15 = 1.2. Without a discount the tax
                                // is 10 × 0.15 = 1.5.
                                p.UnitDiscountAmount = product.WithDiscount ? product.Price - product.DiscountValue : 0.0M;
                                p.UnitTaxAmount = product.CollectTax ? (product.WithDiscount ? product.DiscountValue : product.Price) * BusinessSettings.BusinessTax : 0;
                            }
                            else
                            {
                                p = new OrdersDetailModel()
                                {
                                    BusinessId = BusinessSettings.BusinessId,
                                    GroupItemID = item.ItemCart.GroupItemId,
                                    ordersitemdetail = ConvertToOrdersItemDetail(product, item.ItemCart.GroupItemId, item.ItemCart.ComboExtraJson?.ConvertToItemDetail() ?? new List<ComboItemDetailDTO>()),
                                    Created = DateTime.Now,
                                    IdReference = item.ItemCart.ProductCode,
                                    OrderId = orderHeader.OrderId,
                                    ProductType = item.ItemCart.ProductType,
                                    UnitPriceAmount = product.Price,
                                    Description = product.ProductName,
                                    QtyGeneralProduct = product.Quantity,
                                    Quantity = item.ItemCart.Quantity,
                                    UnitDiscountAmount = product.WithDiscount ? product.Price - product.DiscountValue : 0.0M,
                                    UnitTaxAmount = product.CollectTax ? (product.WithDiscount ? product.DiscountValue : product.Price) * BusinessSettings.BusinessTax : 0
                                };

                                // For modifiable combos the unit price and tax include the chosen
                                // extras. With Price 10 and two extras of price 2 at quantity 1
                                // each, UnitPriceAmount becomes 10 + 2 + 2 = 14.
                                if (product.ProductType == "COMBO" && product.ComboIsModifiable)
                                {
                                    p.UnitPriceAmount = product.Price + p.ordersitemdetail.Sum(detail => detail.Quantity > 0 ? detail.PriceAmount * detail.Quantity : 0) ?? 0.0M;
                                    p.UnitTaxAmount = p.UnitTaxAmount + p.ordersitemdetail.Sum(detail => detail.Quantity > 0 ? detail.ProductTax * detail.Quantity : 0);
                                }

                                orderDetails.Add(p);
                            }
                            break;
                        case EnumCart.UpdateTypes.Delete:
                            // A delete with no matching line changes nothing.
                            if (p != null) orderDetails.Remove(p);
                            break;
                    }
                }
            }

            LocalStorageService.SetItem("OrderDetail", orderDetails, true);
            return orderDetails;
        }

        /// <summary>
        /// Builds the extra lines of a combo from the product's ComboDetail, keeping only
        /// components whose code appears in the cart item's extras list. Each kept component gets
        /// quantity 1 and the group id of the cart line. A missing product or ComboDetail, or any
        /// exception, returns an empty list.
        /// </summary>
        private List<OrdersItemsDetailModel> ConvertToOrdersItemDetail(ProductModel? product, string groupItemId, List<ComboItemDetailDTO> comboItemDetailDTOs)
        {
            try
            {
                return product?.ComboDetail?.Where(d => comboItemDetailDTOs.Any(dd => dd.ProductCode == d.ProductFCCode))
                    .Select(d =>
                    {
                        int quantity = 1;
                        return new OrdersItemsDetailModel()
                        {
                            Comment = string.Empty,
                            Created = DateTime.Now,
                            DiscountAmount = 0.0M,
                            GroupItemId = groupItemId,
                            ItemDetailId = d.ProductFCCode,
                            LastModified = DateTime.Now,
                            PriceAmount = d.ProductFCPrice,
                            ProductTax = d.Tax,
                            Quantity = quantity,
                            RecordReference = d.ComboCode,
                            ResourceLink = d.ProductFCResourceLink,
                            TitleText = d.productFCName,
                        };
                    })
                    .ToList() ?? [];
            }
            catch (Exception)
            {

                return [];
            }
        }


        /// <summary>
        /// Bundles the pending list with business, user, order and language identifiers into one
        /// object for a sync call.
        /// </summary>
        public async Task<UpdatePendingItemsDTO> GetPendingData()
        {
            List<UpdatePendingItems> items = await GetPendingItems();
            return new UpdatePendingItemsDTO
            {
                BusinessId = BusinessSettings.BusinessId,
                OrderId = InfoUser.OrderId,
                PendingItems = items,
                UserId = InfoUser.Id,
                Language = BusinessSettings.Language,
            };
        }

        /// <summary>
        /// Reads the "CartSyncInProcess" flag written by SetCartSyncInProcess.
        /// </summary>
        public Task<bool> PendingUpdate()
        {
            return this.LocalStorageService.GetItemAsync<bool>("CartSyncInProcess");
        }

        public async Task<bool> HasPendingData()
        {
            var items = await GetPendingItems();
            return items.Count > 0;
        }

        internal async Task SetCartSyncInProcess(bool cartSyncInProcess)
        {
            await this.LocalStorageService.SetItem("CartSyncInProcess", cartSyncInProcess);
        }

        /// <summary>
        /// Totals are the sums of unit amount times quantity over all detail lines. With lines
        /// (unit 10, tax 1.5, qty 2) and (unit 5, tax 0.75, qty 1): SubTotal 25, TaxAmount 3.75,
        /// ItemCount 3. DefaultIfEmpty makes an empty list sum to zero.
        /// </summary>
        private void UpdateOrderHeader(OrderModel orderHeader, List<OrdersDetailModel> ordersDetails)
        {
            orderHeader.SubTotal = ordersDetails?.Select(detail => detail.UnitPriceAmount * detail.Quantity)
                                                .DefaultIfEmpty()
                                                .Sum() ?? 0.00M;
            orderHeader.TaxAmount = ordersDetails?.Select(detail => detail.UnitTaxAmount * detail.Quantity)
                                                .DefaultIfEmpty()
                                                .Sum() ?? 0.00M;
            // The quantity sum is cast to int, dropping any fraction.
            orderHeader.ItemCount = (int)(ordersDetails?.Select(detail => detail.Quantity ?? 0.00M)
                                                .DefaultIfEmpty()
                                                .Sum() ?? 0.00M);
            orderHeader.DiscountAmount = ordersDetails.Select(detail => detail.UnitDiscountAmount * (detail.Quantity ?? 0))
                                                .DefaultIfEmpty()
                                                .Sum();

            LocalStorageService.SetItem("Order", orderHeader, true).RunAsync();
        }

        /// <summary>
        /// A null header yields a count of zero.
        /// </summary>
        private void UpdateItemQuantity(OrderModel orderHeader)
        {

            LocalStorageService.SetItem("NavCartCount", new MiniCartDTO
            {
                Count = orderHeader?.ItemCount ?? 0
            }).RunAsync();
        }

        /// <summary>
        /// Finds or adds the pending entry for the cart item and sets its quantity, capped at the
        /// product's available quantity. The stored detail line is looked up so the existing order
        /// quantity can be added when upsert is true.
        /// </summary>
        private async Task UpsertItemInLocalStorage(OrderModel orderHeader, List<UpdatePendingItems> items, ItemCartDTO itemCart, bool upsert = true)
        {
            var product = await ProductsFeed.FindDetailInLocalDataAsync(itemCart?.ProductCode);
            // When the product is not found in local data the cap falls back to 10.
            int maxQuantity = product?.Quantity ?? 10;

            if (orderHeader is not null)
            {
                UpdatePendingItems? item;

                // The lookup uses the GroupItemId the caller passed, before it is replaced a few
                // lines below.
                if (itemCart.ProductType == "COMBO")
                {
                    item = items.Find(_item => _item.ItemCart.ProductCode == itemCart.ProductCode && _item.ItemCart.GroupItemId == itemCart.GroupItemId);
                }
                else
                {
                    item = items.Find(_item => _item.ItemCart.ProductCode == itemCart.ProductCode);
                }

                OrdersDetailModel? orderDetail;
                if (itemCart.ProductType == "COMBO" && product?.ComboIsModifiable == true)
                    orderDetail = (await OrderFeed.GetOrderDetailAsync() ?? new List<OrdersDetailModel>())
                        .Find(d => d.IdReference == itemCart.ProductCode && d.GroupItemID == itemCart.GroupItemId);
                else orderDetail = (await OrderFeed.GetOrderDetailAsync() ?? new List<OrdersDetailModel>())
                        .Find(d => d.IdReference == itemCart.ProductCode);

                // Product name, image link and combo flag are copied onto the cart item so they
                // are stored with the pending entry.
                itemCart.ProductName = product?.ProductName;
                itemCart.ResourceLink = product?.ResourceLink;
                itemCart.ComboIsModifiable = product?.ComboIsModifiable == true;
                // Reuses the matching detail line's group id; with no match a new GUID is
                // generated, so a combo added without an existing line starts a new group.
                itemCart.GroupItemId = string.IsNullOrEmpty(orderDetail?.GroupItemID) ? Guid.NewGuid().ToString() : orderDetail.GroupItemID;

                itemCart.ComboIsModifiable = product?.ComboIsModifiable ?? false;
                if (item is null)
                {
                    // Example with upsert: adding 2 to an order line holding 3, cap 10, gives 5;
                    // adding 9 to 3 is capped at 10.
                    itemCart.Quantity = Math.Min(maxQuantity, upsert ? itemCart.Quantity + (int)(orderDetail?.Quantity ?? 0) : itemCart.Quantity);
                    items.Add(new UpdatePendingItems
                    {
                        UpdateDate = DateTime.Now,
                        UpdateType = EnumCart.UpdateTypes.Create,
                        ItemCart = itemCart
                    });
                }
                else
                {
                    if (upsert)
                    {
                        // Quantity comes from the incoming item plus the order line, not from the
                        // pending entry's own quantity.
                        item.ItemCart.Quantity = Math.Min(maxQuantity, itemCart.Quantity + (int)(orderDetail?.Quantity ?? 0));
                    }
                    else
                    {
                        item.ItemCart.Quantity = Math.Min(maxQuantity, itemCart.Quantity);
                    }

                    item.UpdateDate = DateTime.Now;
                    item.UpdateType = EnumCart.UpdateTypes.Update;
                }
            }
        }

        /// <summary>
        /// Removes only the pending list; the removal is started but not awaited.
        /// </summary>
        public void ClearPendingUpdateItems()
        {
            this.LocalStorageService.RemoveItemAsync("UpdatePendingItems");
        }

        /// <summary>
        /// Overwrites the mini-cart count with a value supplied by the caller instead of the one
        /// derived from order totals.
        /// </summary>
        public void SaveItemCount(int itemQuantity)
        {
            var navCartCount = new MiniCartDTO { Count = itemQuantity };
            this.LocalStorageService.SetItem("NavCartCount", navCartCount);
        }

        /// <summary>
        /// Removes the cart keys together with login, user profile, address, branch and session
        /// keys; none of the removals is awaited.
        /// </summary>
        public void ClearLocalStorage()
        {
            LocalStorageService.RemoveItemAsync("UpdatePendingItems");
            LocalStorageService.RemoveItemAsync("Order", true);
            LocalStorageService.RemoveItemAsync("OrderId", true);
            LocalStorageService.RemoveItemAsync("OrderDetail");
            LocalStorageService.RemoveItemAsync("WishList");
            LocalStorageService.RemoveItemAsync("_claim", true);
            LocalStorageService.RemoveItemAsync("login-access-token", true);
            LocalStorageService.RemoveItemAsync("UserCustomFields", true);
            LocalStorageService.RemoveItemAsync("UserLogsPoints", true);
            LocalStorageService.RemoveItemAsync("UserPoints", true);
            LocalStorageService.RemoveItemAsync("CurrentUserAddress", true);
            LocalStorageService.RemoveItemAsync("SelectedBranchOffices", true);
            LocalStorageService.RemoveItemAsync("AddressBook", true);
            LocalStorageService.RemoveItemAsync("SessionLog", true);
        }

        /// <summary>
        /// Removes only the four cart keys: pending items, order header, order id and order detail,
        /// leaving user and session data in place.
        /// </summary>
        public void ClearCartLocalStorage()
        {
            LocalStorageService.RemoveItemAsync("UpdatePendingItems");
            LocalStorageService.RemoveItemAsync("Order", true);
            LocalStorageService.RemoveItemAsync("OrderId", true);
            LocalStorageService.RemoveItemAsync("OrderDetail");
        }

    }

}
