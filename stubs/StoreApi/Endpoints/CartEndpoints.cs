// Stands in for the store backend's cart, checkout, order and card routes, and for the card gateway (POST /stub/billing/pay, always declined).
using System.Globalization;
using System.Text.Json;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.Cart;
using TelvoFen.Shared.DTO.Checkout;
using TelvoFen.Shared.DTO.Orders;
using TelvoFen.Shared.DTO.Requests;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Cart;
using TelvoFen.Shared.Models.Checkout;
using TelvoFen.Shared.Models.Orders;
using TelvoFen.Shared.ViewModels;

namespace StoreApi.Endpoints;

public static class CartEndpoints
{
    public static void MapCartEndpoints(this IEndpointRouteBuilder app)
    {
        // ----- Cart -----
        app.MapAny("api/Cart/InsertCartItem", async (HttpContext ctx, Store s) =>
        {
            var item = await ctx.Body<ItemCartDTO>();
            lock (s.Gate)
            {
                var product = s.Product(item?.ProductCode);
                var cart = s.Cart(Api.Clean(item?.CartCookie), ctx.UserId(s), ctx.BusinessId(item?.BusinessId), Api.Clean(item?.BrancOfficeId));
                if (product == null || cart == null || !cart.IsCart || item.Quantity <= 0)
                {
                    return Results.Json(false);
                }

                return Results.Json(s.UpsertLine(cart, product, item.Quantity, Api.Clean(item.GroupItemId), item.Comments, add: true) != null);
            }
        });
        app.MapAny("api/Cart/UpsertCartItem", async (HttpContext ctx, Store s) =>
        {
            var item = await ctx.Body<UpsertCartItemDTO>();
            lock (s.Gate) return Results.Json(Upsert(ctx, s, item) != null);
        });
        app.MapAny("api/Cart/UpdateCartItem", async (HttpContext ctx, Store s) =>
        {
            var update = await ctx.Body<UpdateCartItemDTO>();
            lock (s.Gate)
            {
                var (cart, line) = Line(s, update?.GroupItemId);
                if (line == null)
                {
                    return Results.Json(Api.Failed("The line is not in a cart."));
                }

                var product = s.Product(line.IdReference);
                var wanted = update.Quantity ?? 0;
                if (wanted > s.StockAt(product, cart.Head.BranchOfficeId))
                {
                    return Results.Json(Api.Failed("UPDATESTOCK"));
                }

                s.UpsertLine(cart, product, wanted, line.GroupItemID, null, add: false);
                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/Cart/DeleteItem", async (HttpContext ctx, Store s) =>
        {
            var delete = await ctx.Body<UpdateCartItemDTO>();
            lock (s.Gate)
            {
                var (cart, line) = Line(s, delete?.GroupItemId);
                if (line == null)
                {
                    return Results.Json(Api.Failed("The line is not in a cart."));
                }

                cart.Lines.Remove(line);
                s.Recalculate(cart);
                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/Cart/UpdatePendingChanges", async (HttpContext ctx, Store s) =>
        {
            var pending = await ctx.Body<UpdatePendingItemsDTO>();
            lock (s.Gate)
            {
                var cart = s.Cart(Api.Clean(pending?.OrderId), Api.Clean(pending?.UserId) ?? ctx.UserId(s), ctx.BusinessId(pending?.BusinessId));
                if (cart == null || !cart.IsCart)
                {
                    return Results.Json(Api.Failed("No open cart."));
                }

                foreach (var change in (pending.PendingItems ?? []).Where(p => p?.ItemCart != null).OrderBy(p => p.UpdateDate))
                {
                    var product = s.Product(change.ItemCart.ProductCode);
                    if (product == null)
                    {
                        continue;
                    }

                    // The client queues absolute quantities: a delete removes the line, anything else sets it. Offline it may not know a
                    // line's id and makes one up, so a product that is no combo is found by its code, as LocalStorageCart finds it.
                    var quantity = change.UpdateType == EnumCart.UpdateTypes.DELETE ? 0 : change.ItemCart.Quantity;
                    var groupItemId = change.ItemCart.ProductType == "COMBO" ? Api.Clean(change.ItemCart.GroupItemId) : null;
                    s.UpsertLine(cart, product, quantity, groupItemId, change.ItemCart.Comments, add: false);
                }

                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/Cart/InsertCoupon/{oid}/{couponCode}/{biz}", (Store s, string oid, string couponCode) =>
        {
            lock (s.Gate)
            {
                if (!s.Orders.TryGetValue(Api.Clean(oid) ?? string.Empty, out var cart) || !cart.IsCart)
                {
                    return Results.Json(Api.Failed("No open cart."));
                }

                var coupon = s.Seed.Coupons.FirstOrDefault(c => string.Equals(c.Code, Api.Clean(couponCode)?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (coupon == null || !coupon.Active)
                {
                    return Results.Json(Api.Failed("INVALIDCOUPON"));
                }

                if (cart.Head.SubTotal - cart.Lines.Sum(l => l.UnitDiscountAmount * (l.Quantity ?? 0)) < coupon.MinSubtotal)
                {
                    return Results.Json(Api.Failed("MINIMUMNOTREACHED"));
                }

                cart.Coupon = coupon;
                s.Recalculate(cart);
                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/Cart/DeleteCoupon/{oid}", (Store s, string oid) =>
        {
            lock (s.Gate)
            {
                if (!s.Orders.TryGetValue(Api.Clean(oid) ?? string.Empty, out var cart) || cart.Coupon == null)
                {
                    return Results.Json(Api.Failed("No coupon to remove."));
                }

                cart.Coupon = null;
                s.Recalculate(cart);
                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/Cart/ShippingInformation/{orderId}/{routeId}", (Store s, string orderId, string routeId) =>
        {
            lock (s.Gate) return Results.Json(Shipping(s, Api.Clean(orderId), Api.Clean(routeId)));
        });
        app.MapAny("api/Cart/SaveNotes/{orderId}/{uid}", async (HttpContext ctx, Store s, string orderId) =>
        {
            var notes = await ctx.Body<string>();
            lock (s.Gate)
            {
                if (s.Orders.TryGetValue(Api.Clean(orderId) ?? string.Empty, out var cart) && cart.IsCart)
                {
                    cart.Head.Comments = notes;
                }

                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/Route/AmountTotalWeight/{orderId}/{biz}/{lang}", (Store s, string orderId) =>
        {
            lock (s.Gate) return Results.Json(s.Orders.TryGetValue(Api.Clean(orderId) ?? string.Empty, out var order) ? Weight(order) : 0m);
        });

        // ----- Checkout -----
        app.MapAny("api/Checkout/Fields/{biz}/CreditCard", () => Results.Json(new CheckoutFieldModel { CardholderName = true, BillingAddress = false, CardIssuingBank = true }));
        app.MapAny("api/Checkout/CashOnDelivery", async (HttpContext ctx, Store s) =>
        {
            var checkout = await ctx.Body<CheckoutCashOnDeliveryDTO>();
            lock (s.Gate)
            {
                var data = Form(checkout?.DataOrder);
                return Results.Json(Place(ctx, s, checkout?.OrderId, checkout?.DeliveryMethod, "CashOnDelivery", checkout?.DeliveryDateTimeString, data,
                    checkout?.ShippingAmount ?? 0, checkout?.ShippingDiscount ?? 0, usePoints: false));
            }
        });
        app.MapAny("api/Checkout/TransferPaymentOrder", async (HttpContext ctx, Store s) =>
        {
            var transfer = await ctx.Body<TransferPaymentOrderModel>();
            lock (s.Gate)
            {
                var delivery = transfer?.DeliveryData;
                var shipping = transfer?.ShippingData;
                var data = new Dictionary<string, string>
                {
                    ["NameUser"] = shipping?.UserName, ["LastName"] = shipping?.LastName, ["Line1"] = shipping?.Line1, ["Line2"] = shipping?.Line2,
                    ["City"] = shipping?.City, ["Department"] = shipping?.Department, ["Country"] = shipping?.Country, ["Idt"] = shipping?.Identification,
                    ["PhoneUser"] = shipping?.PhoneUser, ["UserNotes"] = transfer?.OrderData?.UserNotes,
                    ["TransferTypeId"] = delivery?.TransferTypeId, ["TransferTypeDescription"] = delivery?.TransferTypeDescription,
                    ["TransferVerification"] = delivery?.TransferVeritifcation, ["TransferVerificationValue"] = delivery?.TransferVeritifcationValue,
                };
                if (delivery?.TransferVeritifcation is "verificationCode" or "screenshot" && string.IsNullOrWhiteSpace(delivery.TransferVeritifcationValue))
                {
                    return Results.Json(Api.Failed("A transfer reference or voucher is required."));
                }

                return Results.Json(Place(ctx, s, transfer?.OrderData?.OrderId, delivery?.DeliveryMethod, "BankTransferPayment", delivery?.DeliveryDateTimeString, data,
                    transfer?.OrderData?.ShippingAmount ?? 0, transfer?.OrderData?.ShippingDiscount ?? 0, usePoints: false));
            }
        });
        app.MapAny("api/Checkout/ConvertToOrderWithoutCreditCards", async (HttpContext ctx, Store s) =>
        {
            var convert = await ctx.Body<ConvertToOrderWithoutCreditCardsDto>();
            lock (s.Gate)
            {
                var data = Form(convert?.OrderDataForm);
                return Results.Json(Place(ctx, s, convert?.OrderId, data.GetValueOrDefault("DeliveryMethod") ?? "OrderDelivery", "PointsAndWallet",
                    data.GetValueOrDefault("DeliveryDateTime"), data, convert?.ShippingAmount ?? 0, 0, usePoints: true));
            }
        });
        app.MapAny("api/FileManager/UploadVoucher/{biz}", async (HttpContext ctx, Store s) =>
        {
            if (!ctx.Request.HasFormContentType)
            {
                return Results.BadRequest("A multipart form with a file is required.");
            }

            var file = (await ctx.Request.ReadFormAsync()).Files["file"];
            if (file == null || file.Length == 0 || file.Length > 52_428_800)
            {
                return Results.BadRequest("The voucher file is missing or larger than 50 MB.");
            }

            var folder = Path.Combine(Path.GetTempPath(), "StoreApi", "vouchers");
            Directory.CreateDirectory(folder);
            var name = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName);
            await using (var target = File.Create(Path.Combine(folder, name)))
            {
                await file.CopyToAsync(target);
            }

            return Results.Text("vouchers/" + name);
        });

        // ----- Billing stand-in: the card gateway and its callback -----
        app.MapPost("stub/billing/pay", async (HttpContext ctx, Store s) =>
        {
            var payment = await ctx.Body<JsonElement?>();
            var token = payment is { ValueKind: JsonValueKind.Object } p && p.TryGetProperty("Token", out var t) ? t.GetString()
                : payment is { ValueKind: JsonValueKind.Object } q && q.TryGetProperty("token", out var u) ? u.GetString() : null;
            lock (s.Gate)
            {
                if (token == null || !s.PaymentTokens.TryGetValue(token, out var entry) || entry.Expires < DateTime.UtcNow)
                {
                    return Results.Json(new { Success = false, Paid = false, Status = "INVALIDTOKEN", Message = "The payment session expired. Reload and try again." });
                }

                s.PaymentTokens.Remove(token);
                Decline(s, entry.OrderId);
                return Results.Json(new { Success = false, Paid = false, Status = "DECLINED", OrderId = entry.OrderId, Message = "El pago fue rechazado por el banco." });
            }
        });
        app.MapAny("api/Checkout/FailTransaction", async (HttpContext ctx, Store s) =>
        {
            var fail = await ctx.Body<Dictionary<string, JsonElement>>();
            var orderId = fail?.GetValueOrDefault("OrderId").ToString() ?? ctx.Request.Query["OrderId"].ToString();
            lock (s.Gate) return Results.Json(Decline(s, Api.Clean(orderId)) ? Api.Done() : Api.Failed("Unknown order."));
        });

        // ----- Orders -----
        app.MapAny("api/Order/ValidateOrder/{orderId}/{uid}/{biz}", (HttpContext ctx, Store s, string orderId, string uid, string biz) =>
        {
            lock (s.Gate)
            {
                var id = Api.Clean(orderId);
                var account = ctx.Account(s, uid);
                var userCart = account == null ? null : s.Orders.Values.Where(o => o.IsCart && o.Head.UserId == account.Id && o.Lines.Count > 0)
                    .OrderByDescending(o => o.Head.LastModified).FirstOrDefault();
                if (id != null && s.Orders.TryGetValue(id, out var known))
                {
                    // A cart stays with its owner: an anonymous cart may be taken over at sign-in, a customer's cart is not handed to others.
                    if (known.IsCart && (known.Head.UserId == "Anonimo" || known.Head.UserId == account?.Id))
                    {
                        s.Cart(id, account?.Id, Api.Clean(biz));
                        return Results.Json(new ValidateOrderModel { OrderId = id });
                    }

                    return Results.Json(new ValidateOrderModel { OrderId = userCart?.Head.OrderId ?? string.Empty });
                }

                if (userCart != null)
                {
                    return Results.Json(new ValidateOrderModel { OrderId = userCart.Head.OrderId });
                }

                if (id == null)
                {
                    return Results.Json(new ValidateOrderModel { OrderId = string.Empty });
                }

                s.Cart(id, account?.Id ?? Api.Clean(uid), Api.Clean(biz));
                return Results.Json(new ValidateOrderModel { OrderId = id });
            }
        });
        app.MapAny("api/Order/OrderHeader/{oid}/{userEmail}/{biz}/{flag}", (HttpContext ctx, Store s, string oid, string biz) =>
        {
            lock (s.Gate)
            {
                var order = s.Cart(Api.Clean(oid), ctx.UserId(s), Api.Clean(biz));
                return order == null ? Results.Json<OrderModel>(null) : Results.Json(View(s, order));
            }
        });
        app.MapAny("api/Order/OrderDetail/{oid}/{biz}/{lang}", (Store s, string oid) => Lines(s, oid));
        app.MapAny("api/Order/OrderDetail/{orderId}", (Store s, string orderId) => Lines(s, orderId));
        app.MapAny("api/Order/OrdersUser/{uid}/{biz}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate)
            {
                var userId = ctx.Account(s, uid)?.Id;
                var orders = s.Orders.Values.Where(o => !o.IsCart && userId != null && o.Head.UserId == userId).OrderByDescending(o => o.Head.Created).ToList();
                return Results.Json(orders.Select(o => View(s, o, totalPages: (orders.Count + 19) / 20)).ToList());
            }
        });
        app.MapAny("api/Order/SingleOrder/{orderId}", (Store s, string orderId) =>
        {
            lock (s.Gate) return Results.Json(s.Orders.TryGetValue(Api.Clean(orderId) ?? string.Empty, out var order) ? View(s, order) : null);
        });
        app.MapAny("api/Order/OrderProperties/{orderId}/{properties}", (Store s, string orderId, string properties) =>
        {
            lock (s.Gate)
            {
                if (!s.Orders.TryGetValue(Api.Clean(orderId) ?? string.Empty, out var order))
                {
                    return Results.Json<OrderModel>(null);
                }

                var wanted = (Api.Clean(properties) ?? string.Empty).Split('|', StringSplitOptions.RemoveEmptyEntries);
                var view = View(s, order);
                view.AdditionalProperties = view.AdditionalProperties.Where(p => wanted.Length == 0 || wanted.Contains(p.Code, StringComparer.OrdinalIgnoreCase)).ToList();
                return Results.Json(view);
            }
        });
        app.MapAny("api/Order/OrderStatus/All/{biz}/{lang}", (Store s) =>
            Results.Json(s.Seed.OrderStatuses.OrderBy(st => st.Order).Select(st => Status(st, null)).ToList()));
        app.MapAny("api/Order/InfoOrderStatus/{biz}/{lang}/{orderId}/{orderType}", (Store s, string orderId, string orderType) =>
        {
            lock (s.Gate)
            {
                s.Orders.TryGetValue(Api.Clean(orderId) ?? string.Empty, out var order);
                var type = Api.Clean(orderType) ?? order?.Head.OrderType ?? "OrderDelivery";
                return Results.Json(s.Statuses(type).Select(st => Status(st, order?.StatusLog.TryGetValue(st.Code, out var at) == true ? at : null)).ToList());
            }
        });
        app.MapAny("api/Order/OrderNotification/{orderId}", (Store s, string orderId) =>
        {
            lock (s.Gate)
            {
                if (!s.Orders.TryGetValue(Api.Clean(orderId) ?? string.Empty, out var order) || order.IsCart)
                {
                    return Results.Json(new OrderEmailNotification());
                }

                var symbol = s.Business(order.Head.BusinessId).CurrencySymbol;
                var rows = string.Concat(order.Lines.Select(l => $"<tr><td>{l.Description}</td><td>{l.Quantity:0.##}</td><td>{symbol}{(l.UnitPriceAmount - l.UnitDiscountAmount) * (l.Quantity ?? 0):#,##0.00}</td></tr>"));
                return Results.Json(new OrderEmailNotification
                {
                    OrderId = order.Head.OrderId,
                    EmailType = "ORDERCONFIRMATION",
                    EmailContent = $"<h2>Pedido #{order.Head.OrderIdSequence}</h2><table>{rows}</table><p>Total: {symbol}{order.Head.GrandTotal:#,##0.00}</p>",
                });
            }
        });
        app.MapAny("api/Order/Reorder", async (HttpContext ctx, Store s) =>
        {
            var reorder = await ctx.Body<ReorderRequestDto>();
            lock (s.Gate)
            {
                var account = ctx.Account(s, reorder?.UserId);
                if (account == null || !s.Orders.TryGetValue(reorder.OrderId ?? string.Empty, out var previous) || previous.Head.UserId != account.Id)
                {
                    return Results.Json(false);
                }

                var cart = s.Orders.Values.Where(o => o.IsCart && o.Head.UserId == account.Id).OrderByDescending(o => o.Head.LastModified).FirstOrDefault()
                           ?? s.Cart(Guid.NewGuid().ToString(), account.Id, account.BusinessId, previous.Head.BranchOfficeId);
                foreach (var line in previous.Lines)
                {
                    if (s.Product(line.IdReference) is CatalogItem product)
                    {
                        s.UpsertLine(cart, product, line.Quantity ?? 0, null, line.Comment, add: true);
                    }
                }

                return Results.Json(true);
            }
        });

        // ----- Branch-office cart and orders -----
        app.MapAny("api/BranchOfficeCart/InsertCartItem", async (HttpContext ctx, Store s) =>
        {
            var item = await ctx.Body<BOProductDTO>();
            lock (s.Gate)
            {
                var product = s.Product(item?.ProductCode);
                var cart = s.Cart(Api.Clean(item?.OrderId), Api.Clean(item?.UserId) ?? ctx.UserId(s), ctx.BusinessId(item?.BusinessId), Api.Clean(item?.BranchOfficeId));
                if (product == null || cart == null || !cart.IsCart || item.Quantity <= 0)
                {
                    return Results.Json(false);
                }

                return Results.Json(s.UpsertLine(cart, product, item.Quantity, null, item.Comments, add: true) != null);
            }
        });
        app.MapAny("api/BranchOfficeCart/UpsertCartItem", async (HttpContext ctx, Store s) =>
        {
            var item = await ctx.Body<UpsertCartItemDTO>();
            lock (s.Gate)
            {
                var product = s.Product(item?.ProductCode);
                if (product != null && item.Quantity > s.StockAt(product, Api.Clean(item.BranchOfficeId)))
                {
                    return Results.Json(false);
                }

                var line = Upsert(ctx, s, item);
                var removed = line == null && (item?.Quantity ?? 0) <= 0;
                return Results.Json(line != null || removed);
            }
        });
        app.MapAny("api/BranchOfficeCart/OrderHeader/{biz}/{bo}/{oid}/{uid}/{lang}", (HttpContext ctx, Store s, string biz, string bo, string oid, string uid) =>
        {
            lock (s.Gate)
            {
                var order = s.Cart(Api.Clean(oid), Api.Clean(uid) ?? ctx.UserId(s), Api.Clean(biz), Api.Clean(bo));
                return order == null ? Results.Json<OrderModel>(null) : Results.Json(View(s, order));
            }
        });
        app.MapAny("api/BranchOfficeCart/Orderdetail/{oid}/{bo}/{biz}/{lang}", (Store s, string oid) => Lines(s, oid));
        app.MapAny("api/BranchOfficeCart/SimpleDetail/{oid}", (Store s, string oid) => Lines(s, oid));
        app.MapAny("api/BranchOfficeCart/StockValidation/{oid}/{uid}/{biz}/{bo}/{lang}", (Store s, string oid, string bo) =>
        {
            lock (s.Gate)
            {
                if (!s.Orders.TryGetValue(Api.Clean(oid) ?? string.Empty, out var cart))
                {
                    return Results.Json(new StockValidationModel { Success = false, Codes = [StockValidationInfoCodes.ORDERNOTFOUND], ProductInfos = [], OrderDetails = [] });
                }

                if (cart.Lines.Count == 0)
                {
                    return Results.Json(new StockValidationModel { Success = false, Codes = [StockValidationInfoCodes.EMPTYCART], ProductInfos = [], OrderDetails = [] });
                }

                var infos = cart.Lines.Select(l =>
                {
                    var product = s.Product(l.IdReference);
                    var stock = product == null ? 0 : s.StockAt(product, Api.Clean(bo));
                    var price = product == null ? 0 : s.FinalPriceAt(product, Api.Clean(bo));
                    var code = product == null ? StockValidationInfoCodes.PRODUCTDELETED
                        : stock <= 0 ? StockValidationInfoCodes.UNAVAILABLE
                        : stock < (l.Quantity ?? 0) ? StockValidationInfoCodes.UPDATESTOCK
                        : price != l.UnitPriceAmount - l.UnitDiscountAmount ? StockValidationInfoCodes.UPDATEDPRICE
                        : StockValidationInfoCodes.NONE;
                    return new ProductInfoModel { ProductoCode = l.IdReference, InfoCode = code, Quantity = stock, InStock = stock > 0, ProductPrice = price };
                }).ToList();
                return Results.Json(new StockValidationModel
                {
                    Success = infos.All(i => i.InfoCode == StockValidationInfoCodes.NONE),
                    Codes = infos.Select(i => i.InfoCode).Where(c => c != StockValidationInfoCodes.NONE).Distinct().ToList(),
                    ProductInfos = infos,
                    OrderDetails = cart.Lines,
                });
            }
        });
        app.MapAny("api/BranchOfficeCart/ZenleZoPolicyDiscount", async (HttpContext ctx, Store s) =>
        {
            var policy = await ctx.Body<ShippingPolicyDTO>();
            var total = policy?.Total ?? 0;
            var freeFrom = s.Seed.Routes.Where(r => r.FreeShippingFrom > 0).Select(r => r.FreeShippingFrom).DefaultIfEmpty(0).Min();
            return Results.Json(freeFrom > 0 && total >= freeFrom
                ? new PolicyDiscountDTO { Discount = true, PercentageDiscount = 1m, DiscountType = "FREESHIPPING", Message = "Envío gratis por compras desde " + freeFrom.ToString("0.##", CultureInfo.InvariantCulture) }
                : new PolicyDiscountDTO { Discount = false, PercentageDiscount = 0, DiscountType = "NONE" });
        });
        app.MapAny("api/BranchOfficeOrder/UserOrders", async (HttpContext ctx, Store s) =>
        {
            var request = await ctx.Body<BranchfficeUserOrdersDTO>();
            lock (s.Gate)
            {
                var userId = ctx.Account(s, request?.UserId)?.Id;
                var text = request?.Filter?.FreeText?.Trim();
                var orders = s.Orders.Values.Where(o => !o.IsCart && userId != null && o.Head.UserId == userId)
                    .Where(o => string.IsNullOrEmpty(text) || o.Head.OrderIdSequence?.Contains(text) == true || o.Lines.Any(l => l.Description?.Contains(text, StringComparison.OrdinalIgnoreCase) == true))
                    .OrderByDescending(o => o.Head.Created).ToList();
                var pageSize = request?.PageSize > 0 ? request.PageSize : 20;
                return Results.Json(orders.Page(pageSize, request?.PageIndex ?? 1).Select(o => BranchView(s, o, (orders.Count + pageSize - 1) / pageSize)).ToList());
            }
        });
        app.MapAny("api/BranchOfficeOrder/Single/{orderId}/{biz}/{uid}", (Store s, string orderId) =>
        {
            lock (s.Gate) return Results.Json(s.Orders.TryGetValue(Api.Clean(orderId) ?? string.Empty, out var order) ? BranchView(s, order, 1) : null);
        });
        app.MapAny("api/BranchOfficeOrder/OrderDetail/{orderId}", (Store s, string orderId) => Lines(s, orderId));
        app.MapAny("api/BranchOfficeOrder/UpdatePaymentMethod/{biz}/{userEmail}/{creditCardId}/{orderId}/{branchOfficeId}", (HttpContext ctx, Store s, string creditCardId, string orderId) =>
        {
            lock (s.Gate)
            {
                var account = ctx.Account(s);
                if (account == null || !s.Orders.TryGetValue(Api.Clean(orderId) ?? string.Empty, out var order) || order.Head.UserId != account.Id
                    || !s.Cards.Any(c => c.CreditCardId == Api.Clean(creditCardId) && c.UserId == account.Id))
                {
                    return Results.Json(Api.Failed("Unknown order or card."));
                }

                order.Head.CreditCardId = Api.Clean(creditCardId);
                Decline(s, order.Head.OrderId);
                return Results.Json(Api.Failed("DECLINED"));
            }
        });

        // ----- Credit cards -----
        app.MapAny("api/CreditCard/CreditCardList", (HttpContext ctx, Store s) =>
        {
            lock (s.Gate)
            {
                var userId = ctx.UserId(s);
                return Results.Json(s.Cards.Where(c => c.UserId == userId).ToList());
            }
        });
        app.MapAny("api/CreditCard/Data/{creditCardId}", (HttpContext ctx, Store s, string creditCardId) =>
        {
            lock (s.Gate)
            {
                var userId = ctx.UserId(s);
                return Results.Json(s.Cards.FirstOrDefault(c => c.CreditCardId == Api.Clean(creditCardId) && c.UserId == userId));
            }
        });
        app.MapAny("api/CreditCard/DeleteCreditCard/{creditCardId}", (HttpContext ctx, Store s, string creditCardId) =>
        {
            lock (s.Gate)
            {
                var userId = ctx.UserId(s);
                return Results.Json(s.Cards.RemoveAll(c => c.CreditCardId == Api.Clean(creditCardId) && c.UserId == userId) > 0);
            }
        });
        app.MapAny("api/CreditCard/UpsertCreditCard", async (HttpContext ctx, Store s) =>
        {
            var card = await ctx.Body<CreditCardDTO>();
            lock (s.Gate)
            {
                var account = ctx.Account(s);
                if (account == null || card == null)
                {
                    return Results.Json(new CardSaved(false, null, "Sign in to save a card."));
                }

                var existing = s.Cards.FirstOrDefault(c => c.CreditCardId == Api.Clean(card.CreditCardId) && c.UserId == account.Id);
                var digits = new string((card.CreditCard?.CCNumber ?? string.Empty).Where(char.IsDigit).ToArray());
                var masked = card.CreditCard?.CCNumber?.Contains('*') == true ? card.CreditCard.CCNumber : null;
                if (masked == null && !Luhn(digits))
                {
                    return Results.Json(new CardSaved(false, null, "INVALIDNUMBER"));
                }

                if (!int.TryParse(card.CreditCard?.CCExpMonth, out var month) || !int.TryParse(card.CreditCard?.CCExpYear, out var year) || month is < 1 or > 12)
                {
                    return Results.Json(new CardSaved(false, null, "INVALIDEXPIRATION"));
                }

                year = year < 100 ? 2000 + year : year;
                if (new DateTime(year, month, 1).AddMonths(1) <= DateTime.Today)
                {
                    return Results.Json(new CardSaved(false, null, "EXPIRED"));
                }

                // The app names a card by its masked number (its list shows the id, its edit compares the id with the masked number).
                var number = masked ?? new string('*', Math.Max(0, digits.Length - 4)) + digits[^4..];
                var saved = existing ?? s.Cards.FirstOrDefault(c => c.CreditCardId == number && c.UserId == account.Id);
                if (saved == null)
                {
                    saved = new CreditCardModel { CreditCardId = number, UserId = account.Id, BusinessId = account.BusinessId };
                    s.Cards.Add(saved);
                }

                saved.NameOnCard = card.NameOnCard;
                saved.IssuingBank = card.IssuingBank;
                saved.IdentificationUser = card.IdentificationUser;
                saved.Phone = card.Phone;
                saved.EmailAddress = card.EmailAddress ?? account.Email;
                saved.AddressLine1 = card.AddressLine1;
                saved.AddressLine2 = card.AddressLine2;
                saved.Country = card.Country;
                saved.StateDepartment = card.StateDepartment;
                saved.TownCity = card.TownCity;
                saved.PostcodeZip = card.PostcodeZip;
                saved.CompanyName = card.CompanyName;
                saved.ValidFrom_MemberSince = card.ValidFrom_MemberSince;
                saved.CreditCardType = masked != null ? saved.CreditCardType : card.CreditCardType;
                saved.ExpirationDate = new DateTime(year, month, 1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                saved.SaveCreditCard = true;
                saved.CreditCard = new TelvoFen.Shared.Models.CreditCardData
                {
                    // Only the masked number is kept; the security code is never stored.
                    CCNumber = number,
                    CCExpMonth = month.ToString("00", CultureInfo.InvariantCulture),
                    CCExpYear = year.ToString(CultureInfo.InvariantCulture),
                    CCCVV = string.Empty,
                };
                return Results.Json(new CardSaved(true, saved.CreditCardId, "SAVED"));
            }
        });
        app.MapAny("api/CreditCard/CheckSuccessPayments", async (HttpContext ctx, Store s) =>
        {
            var check = await ctx.Body<CheckSuccessPaymentsDTO>();
            lock (s.Gate)
            {
                var paid = s.Orders.Values.Any(o => !o.IsCart && o.Head.CreditCardId == check?.MaskedCreditCard && o.Head.PaymentStatus == "Paid");
                return Results.Json(paid ? Api.Done() : Api.Failed("NOPAYMENTS"));
            }
        });
    }

    private static OrdersDetailModel Upsert(HttpContext ctx, Store s, UpsertCartItemDTO item)
    {
        var product = s.Product(item?.ProductCode);
        var cart = s.Cart(Api.Clean(item?.OrderId), Api.Clean(item?.UserId) ?? ctx.UserId(s), ctx.BusinessId(item?.BusinessId), Api.Clean(item?.BranchOfficeId));
        if (product == null || cart == null || !cart.IsCart)
        {
            return null;
        }

        return s.UpsertLine(cart, product, item.Quantity, Api.Clean(item.GroupItemID), Api.Clean(item.Comments), add: false);
    }

    private static (OrderRec Cart, OrdersDetailModel Line) Line(Store s, string groupItemId)
    {
        foreach (var order in s.Orders.Values.Where(o => o.IsCart))
        {
            var line = order.Lines.FirstOrDefault(l => l.GroupItemID == groupItemId);
            if (line != null)
            {
                return (order, line);
            }
        }

        return (null, null);
    }

    private static IResult Lines(Store s, string orderId)
    {
        lock (s.Gate) return Results.Json(s.Orders.TryGetValue(Api.Clean(orderId) ?? string.Empty, out var order) ? order.Lines.ToList() : []);
    }

    private static decimal Weight(OrderRec order) => order.Lines.Sum(l => (l.Quantity ?? 0) * 0.5m);

    private static ShippingInformationModel Shipping(Store s, string orderId, string routeId)
    {
        var route = s.Seed.Routes.FirstOrDefault(r => r.RouteId == routeId || r.DestinationId == routeId);
        if (route == null || orderId == null || !s.Orders.TryGetValue(orderId, out var order))
        {
            return new ShippingInformationModel { Success = false, Message = "NOROUTE" };
        }

        var weight = Weight(order);
        // A cart of a branch office that delivers ships at that office's fare, as api/DeliveryArea/Route gives it.
        var office = s.BranchOffice(order.Head.BranchOfficeId);
        var amount = office?.Delivery == true ? office.ShippingAmount : route.FareType == "WEIGHT" ? route.Fare * Math.Max(1, Math.Ceiling(weight)) : route.Fare;
        var goods = order.Head.SubTotal - order.Head.DiscountAmount;
        return new ShippingInformationModel
        {
            Success = true,
            FareType = route.FareType,
            TotalWeight = weight,
            ShippingAmount = amount,
            ShippingDiscount = route.FreeShippingFrom > 0 && goods >= route.FreeShippingFrom ? amount : 0,
            Message = route.FreeShippingFrom > 0 && goods >= route.FreeShippingFrom ? "FREESHIPPING" : "OK",
        };
    }

    private static Dictionary<string, string> Form(string json)
    {
        try
        {
            return string.IsNullOrWhiteSpace(json) ? [] : JsonSerializer.Deserialize<Dictionary<string, string>>(json) ?? [];
        }
        catch (JsonException)
        {
            return [];
        }
    }

    /// <summary>Checks out a cart with a payment that needs no card; points and wallet cover the whole total when asked to.</summary>
    private static HttpResult Place(HttpContext ctx, Store s, string orderId, string deliveryMethod, string paymentType, string when,
        Dictionary<string, string> data, decimal shippingAmount, decimal shippingDiscount, bool usePoints)
    {
        if (!s.Orders.TryGetValue(Api.Clean(orderId) ?? string.Empty, out var order) || !order.IsCart)
        {
            return Api.Failed("No open cart with that id.");
        }

        var account = ctx.Account(s);
        if (account == null || order.Head.UserId != account.Id)
        {
            return Api.Failed("Sign in to check out.");
        }

        var orderType = deliveryMethod == "OrderPicking" ? "OrderPicking" : "OrderDelivery";
        var business = s.Business(order.Head.BusinessId);
        if (orderType == "OrderPicking" && !business.HasFeature("Pickup") && !business.HasFeature("BranchOffice"))
        {
            return Api.Failed("Pickup is not offered.");
        }

        DateTime? pickup = DateTime.TryParseExact(when, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var at) ? at : null;
        if (orderType == "OrderPicking" && (pickup == null || pickup < DateTime.Now.AddMinutes(-5) || !StartEndpoints.IsOpen(s, pickup.Value)))
        {
            return Api.Failed("The pickup time is outside the opening hours.");
        }

        order.Head.ShippingAmount = orderType == "OrderPicking" ? 0 : Math.Max(0, shippingAmount);
        order.Head.ShippingDiscount = orderType == "OrderPicking" ? 0 : Math.Clamp(shippingDiscount, 0, order.Head.ShippingAmount);
        s.Recalculate(order);
        order.Head.TotalUsedPoints = 0;
        order.Head.PointsAmountRedeem = 0;
        order.Head.WalletAmountRedeem = 0;
        if (usePoints)
        {
            var remaining = order.Head.Total;
            if (data.GetValueOrDefault("Pointsischeked") == "true" && s.Seed.Points.ExchangeRate > 0)
            {
                var points = Math.Min(s.PointsBalance(account.Id), (int)Math.Ceiling(remaining / s.Seed.Points.ExchangeRate));
                order.Head.TotalUsedPoints = points;
                order.Head.PointsAmountRedeem = Math.Min(remaining, Math.Round(points * s.Seed.Points.ExchangeRate, 2));
                remaining -= order.Head.PointsAmountRedeem.Value;
            }

            if (!string.IsNullOrEmpty(data.GetValueOrDefault("WalletId")) && data["WalletId"] == account.WalletId)
            {
                order.Head.WalletAmountRedeem = Math.Min(remaining, account.WalletBalance);
                remaining -= order.Head.WalletAmountRedeem.Value;
            }

            if (remaining > 0.005m)
            {
                order.Head.TotalUsedPoints = 0;
                order.Head.PointsAmountRedeem = 0;
                order.Head.WalletAmountRedeem = 0;
                return Api.Failed("Points and wallet do not cover the total.");
            }
        }

        foreach (var (key, value) in data.Where(d => !string.IsNullOrEmpty(d.Value)))
        {
            order.Properties[key] = value;
        }

        var address = string.Join(", ", new[] { data.GetValueOrDefault("Line1"), data.GetValueOrDefault("Line2"), data.GetValueOrDefault("City"), data.GetValueOrDefault("Department") }
            .Where(p => !string.IsNullOrWhiteSpace(p)));
        var error = s.PlaceOrder(order, orderType, paymentType, pickup, data.GetValueOrDefault("UserNotes") ?? order.Head.Comments, orderType == "OrderPicking" ? null : address);
        return error == null ? Api.Done(value: order.Head.OrderIdSequence) : Api.Failed(error);
    }

    private static bool Decline(Store s, string orderId)
    {
        if (orderId == null || !s.Orders.TryGetValue(orderId, out var order))
        {
            return false;
        }

        order.Head.PaymentStatus = "TransactionFail";
        order.Head.ErrorCode = "DECLINED";
        order.Head.ErrorDescription = "El pago fue rechazado por el banco.";
        order.Head.TransactionID = Guid.NewGuid().ToString("N");
        return true;
    }

    internal static OrderModel View(Store s, OrderRec order, int totalPages = 1)
    {
        var head = order.Head;
        head.OrdersDetails = order.Lines;
        head.TotalPages = totalPages;
        head.PickupOrder = order.IsCart ? null : new PickupOrderModel { PaymentType = order.PaymentType, PickupDateTime = order.PickupDateTime, CreationDate = head.Created };
        head.ShippingAddress = order.DeliveryAddress == null ? null : new OrderShippingAddressModel { FullAddress = order.DeliveryAddress };
        head.AdditionalProperties = order.Properties.Where(p => VisibleProperties.ContainsKey(p.Key)).Select(p => new AdditionalPropertiesOrderModel
        {
            BusinessId = head.BusinessId, OrderId = head.OrderId, Code = p.Key, Name = p.Key, Type = "TEXT", Format = "TEXT", Value = p.Value,
            PropertyUserName = VisibleProperties.GetValueOrDefault(p.Key), VisibleToUser = VisibleProperties.ContainsKey(p.Key),
        }).ToList();
        head.Driver = order.StatusLog.ContainsKey(s.Business(head.BusinessId).CustomFields?.InTransitStatusCode ?? "-")
            ? new OrderDriverInfoModel { FullUserName = "Carlos Ruiz", PhoneNumber = "+57 300 555 0199", ProfileImage = "images/logo.svg" }
            : null;
        return head;
    }

    private static readonly Dictionary<string, string> VisibleProperties = new()
    {
        ["TransferTypeDescription"] = "Cuenta de la transferencia",
        ["TransferVerificationValue"] = "Referencia de la transferencia",
        ["UserNotes"] = "Notas",
        ["Rating"] = "Calificación",
    };

    private static BranchOfficeUserOrderModel BranchView(Store s, OrderRec order, int totalPages)
    {
        var head = View(s, order, totalPages);
        var office = s.BranchOffice(head.BranchOfficeId);
        return new BranchOfficeUserOrderModel
        {
            PickupOrder = head.PickupOrder,
            Order = new BranchOfficeOrderModel
            {
                OrderId = head.OrderId, UserId = head.UserId, FromIp = head.FromIp, UserEmail = head.UserEmail, Created = head.Created, LastModified = head.LastModified,
                Status = head.Status, CustomStatus = head.CustomStatus, ItemCount = head.ItemCount, SubTotal = head.SubTotal, DiscountAmount = head.DiscountAmount,
                ShippingDiscount = head.ShippingDiscount, TaxAmount = head.TaxAmount, ShippingAmount = head.ShippingAmount, BusinessId = head.BusinessId,
                Comments = head.Comments, CouponId = head.CouponId, OrderType = head.OrderType, IsCanceled = head.IsCanceled, CreditCardId = head.CreditCardId,
                PaymentStatus = head.PaymentStatus, OrderIdSequence = head.OrderIdSequence, TransactionID = head.TransactionID, ErrorCode = head.ErrorCode,
                ErrorDescription = head.ErrorDescription, DiscountRate = head.DiscountRate, WalletAmountRedeem = head.WalletAmountRedeem,
                PointsAmountRedeem = head.PointsAmountRedeem, TotalPages = totalPages, StatusOrder = head.CustomOrderStatu?.Name, Driver = head.Driver,
                BranchOffice = office?.ToModel(),
                CustomOrderStatu = head.CustomOrderStatu == null ? null : new OrdersStatusModel
                {
                    Code = head.CustomOrderStatu.Code, Name = head.CustomOrderStatu.Name, Description = head.CustomOrderStatu.Description,
                    Order = head.CustomOrderStatu.Order, LastModified = head.LastModified,
                },
            },
        };
    }

    private static OrdersStatusModel Status(SeedStatus status, DateTime? reached) => new()
    {
        Code = status.Code,
        Name = status.Name,
        Description = status.Description,
        Order = status.Order,
        LastModified = reached,
    };

    private static bool Luhn(string digits)
    {
        if (digits.Length is < 12 or > 19)
        {
            return false;
        }

        var sum = 0;
        for (var i = 0; i < digits.Length; i++)
        {
            var d = digits[digits.Length - 1 - i] - '0';
            sum += i % 2 == 1 ? (d * 2 > 9 ? d * 2 - 9 : d * 2) : d;
        }

        return sum % 10 == 0;
    }

    private sealed record CardSaved(bool Success, string CreditCardId, string Message);
}
