// Stands in for the store backend's customer routes and for the outside Google Places and reCAPTCHA services.
using System.Globalization;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.BranchOffices;
using TelvoFen.Shared.DTO.DeliveryArea;
using TelvoFen.Shared.DTO.User;
using TelvoFen.Shared.DTO.Wallet;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.BranchOffice;
using TelvoFen.Shared.Models.Google;

namespace StoreApi.Endpoints;

/// <summary>
/// Answers the store's customer routes from the in-memory Store, taking s.Gate around most reads
/// and changes of shared state, and answers the Google Places and reCAPTCHA calls locally from
/// seeded data instead of reaching those outside services.
/// </summary>
public static class CustomerEndpoints
{
    public static void MapCustomerEndpoints(this IEndpointRouteBuilder app)
    {
        // ----- Address book -----
        app.MapAny("api/AddressBook/AddressList/{uid}/{biz}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate) return Results.Json(AddressesOf(s, ctx.Account(s, uid)?.Id));
        });
        app.MapAny("api/AddressBook/IsAddressBookEmpty/{uid}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate) return Results.Json(AddressesOf(s, ctx.Account(s, uid)?.Id).Count == 0);
        });
        app.MapAny("api/AddressBook/Default/{uid}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate) return Results.Json(DefaultAddress(s, ctx.Account(s, uid)?.Id));
        });
        app.MapAny("api/AddressBook/FirstOrDefault/{biz}/{uid}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate) return Results.Json(DefaultAddress(s, ctx.Account(s, uid)?.Id));
        });
        app.MapAny("api/AddressBook/Find/{addressId}/{uid}", (HttpContext ctx, Store s, string addressId, string uid) =>
        {
            lock (s.Gate) return Results.Json(AddressesOf(s, ctx.Account(s, uid)?.Id).FirstOrDefault(a => a.AddressId == Api.Clean(addressId)));
        });
        app.MapAny("api/AddressBook/DeleteAddress/{addressId}", (HttpContext ctx, Store s, string addressId) =>
        {
            lock (s.Gate)
            {
                var userId = ctx.UserId(s);
                var address = s.Addresses.FirstOrDefault(a => a.AddressId == Api.Clean(addressId) && a.UserId == userId);
                if (address == null)
                {
                    return Results.Json(Api.Failed("Unknown address."));
                }

                s.Addresses.Remove(address);
                if (address.IsDefault == true && AddressesOf(s, userId).FirstOrDefault() is UserAddressModel next)
                {
                    next.IsDefault = true;
                }

                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/AddressBook/UpsertAddress", async (HttpContext ctx, Store s) =>
        {
            var dto = await ctx.Body<UserAddressDTO>();
            lock (s.Gate)
            {
                var account = ctx.Account(s, dto?.UserId);
                if (account == null)
                {
                    return Results.Json(Api.Failed("Sign in to save addresses."));
                }

                if (string.IsNullOrWhiteSpace(dto.Address) || string.IsNullOrWhiteSpace(dto.City))
                {
                    return Results.Json(Api.Failed("The address and the city are required."));
                }

                var mine = AddressesOf(s, account.Id);
                var address = mine.FirstOrDefault(a => a.AddressId == Api.Clean(dto.AddressId));
                if (address == null)
                {
                    address = new UserAddressModel { AddressId = Guid.NewGuid().ToString("N"), UserId = account.Id, BussinesId = account.BusinessId };
                    s.Addresses.Add(address);
                }

                address.AddressName = dto.AddressName;
                address.FirstName = dto.FirstName;
                address.LastName = dto.LastName;
                address.CompanyName = dto.CompanyName;
                address.AddressLine1 = dto.Address;
                address.AddressLine2 = dto.Address2 ?? string.Empty;
                address.Country = dto.Country ?? string.Empty;
                address.StateDepartment = dto.Department;
                address.TownCity = dto.City;
                address.PostcodeZip = dto.PostcodeZip ?? string.Empty;
                address.Phone = dto.Phone ?? string.Empty;
                address.EmailAddress = dto.Email ?? account.Email;
                address.DeliveryNote = dto.Notes;
                address.AddresstypeType = dto.AddressType ?? string.Empty;
                address.IdentificationUser = dto.Identification ?? string.Empty;
                address.Latitude = dto.Latitude;
                address.Longitude = dto.Longitude;
                address.IsDefault = dto.IsDefault || mine.Count == 0 || mine.All(a => a == address || a.IsDefault != true);
                if (address.IsDefault == true)
                {
                    mine.Where(a => a != address).ToList().ForEach(a => a.IsDefault = false);
                }

                return Results.Json(Api.Done(value: address.AddressId));
            }
        });

        // ----- Wish list -----
        app.MapAny("api/WishList/User/{biz}/{uid}/{lang}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate) return Results.Json(Wishes(s, ctx.Account(s, uid)?.Id, null).Select(p => s.ToProduct(p, ctx.Account(s, uid)?.Id)).ToList());
        });
        app.MapAny("api/WishList/Paginated/{biz}/{lang}/{uid}/{size}/{index}/{keywords}", (HttpContext ctx, Store s, string uid, string size, string index, string keywords) =>
        {
            lock (s.Gate)
            {
                var userId = ctx.Account(s, uid)?.Id;
                return Results.Json(Wishes(s, userId, Api.Clean(keywords)).Page(Api.Int(size, 10), Api.Int(index, 1)).Select(p => s.ToProduct(p, userId)).ToList());
            }
        });
        app.MapAny("api/WishList/RelatedProducts/Paginated/{biz}/{lang}/{sort}/{uid}/{size}/{index}/{seed}/{keywords}",
            (HttpContext ctx, Store s, string uid, string size, string index, string keywords) =>
            {
                lock (s.Gate)
                {
                    var userId = ctx.Account(s, uid)?.Id;
                    var wished = Wishes(s, userId, null).ToList();
                    var categories = wished.SelectMany(p => p.Seed.Categories).ToHashSet();
                    var related = s.Products.Where(p => !wished.Contains(p) && categories.Overlaps(p.Seed.Categories) && CatalogEndpoints.Matches(s, p, Api.Clean(keywords)) >= 0)
                        .OrderByDescending(p => p.Sold);
                    return Results.Json(related.Page(Api.Int(size, 10), Api.Int(index, 1)).Select(p => s.ToProduct(p, userId)).ToList());
                }
            });
        app.MapAny("api/WishList/InsertWish/{biz}/{uid}/{productCode}", (HttpContext ctx, Store s, string uid, string productCode) =>
        {
            lock (s.Gate) return Results.Json(Wish(ctx, s, uid, productCode, add: true, remove: false));
        });
        app.MapAny("api/WishList/DeleteWish/{biz}/{uid}/{productCode}", (HttpContext ctx, Store s, string uid, string productCode) =>
        {
            lock (s.Gate) return Results.Json(Wish(ctx, s, uid, productCode, add: false, remove: true));
        });
        app.MapAny("api/WishList/ToggleToWishList/{biz}/{uid}/{productCode}", (HttpContext ctx, Store s, string uid, string productCode) =>
        {
            lock (s.Gate) return Results.Json(Wish(ctx, s, uid, productCode, add: true, remove: true));
        });

        // ----- Points and wallet -----
        app.MapAny("api/Points/Transactions/{biz}/{uid}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate)
            {
                var userId = ctx.Account(s, uid)?.Id;
                return Results.Json(s.Points.Where(p => p.UserAccountId == userId).OrderByDescending(p => p.Date).ToList());
            }
        });
        app.MapAny("api/Points/{biz}/{uid}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate)
            {
                var account = ctx.Account(s, uid);
                return Results.Json(account == null ? null : new UserPointsModel { Remaining = s.PointsBalance(account.Id), Convertion = s.Seed.Points.ExchangeRate });
            }
        });
        app.MapAny("api/Wallet/Balance/{uid}/{biz}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate)
            {
                var account = ctx.Account(s, uid);
                return Results.Json(account == null ? null : new WalletModel { Balance = account.WalletBalance, WalletId = account.WalletId });
            }
        });
        app.MapAny("api/Wallet/TransactionLogs/{uid}/{biz}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate)
            {
                var userId = ctx.Account(s, uid)?.Id;
                return Results.Json(s.WalletLogs.Where(l => l.UserId == userId).OrderByDescending(l => l.Date).ToList());
            }
        });
        app.MapAny("api/Wallet/SetCodeRedeemUser/{biz}/{uid}/{code}", (HttpContext ctx, Store s, string uid, string code) =>
        {
            lock (s.Gate)
            {
                var account = ctx.Account(s, uid);
                var gift = s.Seed.GiftCodes.FirstOrDefault(g => string.Equals(g.Code, Api.Clean(code)?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (account == null || gift == null)
                {
                    return Results.Json(Api.Failed("INVALIDCODE"));
                }

                if (!s.UsedGiftCodes.Add(account.Id + "/" + gift.Code))
                {
                    return Results.Json(Api.Failed("CODEALREADYUSED"));
                }

                s.AddToWallet(account, gift.Amount, "Código " + gift.Code);
                return Results.Json(Api.Done(value: account.WalletBalance.ToString(CultureInfo.InvariantCulture)));
            }
        });

        // ----- Notifications inbox -----
        app.MapAny("api/Notifications/Inbox/Count/{biz}/{uid}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate) return Results.Json(Inbox(ctx, s, uid).Count(m => m.UnRead));
        });
        app.MapAny("api/Notifications/Inbox/MarkAsRead/{biz}/{uid}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate)
            {
                var messages = Inbox(ctx, s, uid).ToList();
                messages.ForEach(m => m.StatusNotification = StatusNotifications.Read);
                return Results.Json(Api.Done(value: messages.Count.ToString(CultureInfo.InvariantCulture)));
            }
        });
        app.MapAny("api/Notifications/Inbox/{biz}/{uid}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate) return Results.Json(Inbox(ctx, s, uid).OrderByDescending(m => m.StartDate).ToList());
        });

        // ----- Delivery routes and fares -----
        app.MapAny("api/Route/{biz}", (Store s, string biz) =>
            Results.Json(s.Seed.Routes.Select(r => new RouteModel
            {
                RouteId = r.RouteId, BusinessId = s.Business(Api.Clean(biz)).BusinessId, Country = r.Country, Department = r.Department, City = r.City,
                DestinationId = r.DestinationId, FareType = r.FareType,
            }).ToList()));
        app.MapAny("api/Route/RouteByDestination/{destinationId}", (Store s, string destinationId) =>
            Results.Json(s.Seed.Routes.Where(r => r.DestinationId == Api.Clean(destinationId) || r.RouteId == Api.Clean(destinationId)).Select(r => new FareModel
            {
                FareId = "FARE-" + r.RouteId, RouteId = r.RouteId, FareDeliveryOption = r.FareType, FareAmount = r.Fare, FareRate = r.FareType == "WEIGHT" ? r.Fare : 0,
            }).ToList()));

        // ----- Branch offices and delivery areas -----
        app.MapAny("api/BranchOffice/ValidateAvailability", async (HttpContext ctx, Store s) =>
        {
            var request = await ctx.Body<ValidateAvailabilityDTO>();
            return Results.Json(Availability(s, request, onlyDate: false));
        });
        app.MapAny("api/BranchOffice/ValidateAvailabilityOnlyDate", async (HttpContext ctx, Store s) =>
        {
            var request = await ctx.Body<ValidateAvailabilityDTO>();
            return Results.Json(Availability(s, request, onlyDate: true));
        });
        app.MapAny("api/BranchOffice/Save/{biz}/{uid}/{branchOfficeId}", (HttpContext ctx, Store s, string uid, string branchOfficeId) =>
        {
            lock (s.Gate)
            {
                var account = ctx.Account(s, uid);
                var office = s.BranchOffice(Api.Clean(branchOfficeId));
                if (account == null || office == null)
                {
                    return Results.Json(Api.Failed("Unknown user or branch office."));
                }

                account.BranchOfficeId = office.BrachOfficeId;
                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/BranchOffice/User/{biz}/{uid}", (HttpContext ctx, Store s, string uid) =>
        {
            lock (s.Gate) return Results.Json(s.BranchOffice(ctx.Account(s, uid)?.BranchOfficeId)?.ToModel());
        });
        app.MapAny("api/BranchOffice/Default/{biz}/{serviceType}", (Store s, string biz, string serviceType) =>
        {
            var offices = s.BranchOffices(Api.Clean(biz));
            var office = Api.Clean(serviceType) == "OrderPicking"
                ? offices.FirstOrDefault(o => o.DefaultPickup == true && o.PickUp == true) ?? offices.FirstOrDefault(o => o.PickUp == true)
                : offices.FirstOrDefault(o => o.DefaultDelivery == true && o.Delivery == true) ?? offices.FirstOrDefault(o => o.Delivery == true);
            return Results.Json(office?.ToModel());
        });
        app.MapAny("api/BranchOffice/OpeningHours/{bo}/{serviceType}", (Store s, string bo) =>
        {
            var office = s.BranchOffice(Api.Clean(bo));
            if (office == null)
            {
                return Results.Json(new List<BranchOfficeHourModel>());
            }

            return Results.Json(Enumerable.Range(0, 7).Select(day =>
            {
                var date = DateTime.Today.AddDays(day);
                var hours = s.Seed.OpeningHours.GetValueOrDefault(date.DayOfWeek.ToString());
                return new BranchOfficeHourModel
                {
                    BranchOfficeHourId = $"{office.BrachOfficeId}-{date.DayOfWeek}",
                    BranchOfficeId = office.BrachOfficeId,
                    DayName = date.ToString("dddd", CultureInfo.GetCultureInfo("es-CO")),
                    StartHour = hours?.ElementAtOrDefault(0),
                    EndHour = hours?.ElementAtOrDefault(1),
                    OffDay = hours is not { Length: 2 },
                    Order = (int)date.DayOfWeek,
                    AvailableDay = date,
                };
            }).ToList());
        });
        app.MapAny("api/BranchOffice/{biz}", (Store s, string biz) => Results.Json(s.BranchOffices(Api.Clean(biz)).Cast<BranchOfficeModel>().ToList()));
        app.MapAny("api/DeliveryArea/Route/{boLat}/{boLng}/{biz}/{deliveryAreaId}/{bo}", (Store s, string bo, string deliveryAreaId) =>
        {
            var office = s.BranchOffice(Api.Clean(bo)) ?? s.Seed.BranchOffices.Values.SelectMany(o => o).FirstOrDefault(o => o.DeliveryAreaId == Api.Clean(deliveryAreaId));
            return Results.Json(office?.Delivery == true ? new DeliveryRouteDTO { ShippingAmount = office.ShippingAmount } : null);
        });
        app.MapAny("api/DeliveryArea/{lat}/{lng}/{biz}", (Store s, string lat, string lng, string biz) =>
        {
            var latitude = (double)Api.Number(lat);
            var longitude = (double)Api.Number(lng);
            var office = s.BranchOffices(Api.Clean(biz)).Where(o => o.Delivery == true)
                .Select(o => (Office: o, Km: Distance(latitude, longitude, o.GetLatitude(), o.GetLongitude())))
                .Where(x => x.Km <= x.Office.RadiusKm).OrderBy(x => x.Km).Select(x => x.Office).FirstOrDefault();
            return Results.Json(new HttpAreaResultDTO { Success = office != null, BranchOffice = office?.ToModel() });
        });

        // ----- Contact form and mail list -----
        app.MapAny("api/Contact/SendMessage", async (HttpContext ctx, Store s) =>
        {
            var message = await ctx.Body<ContactMessageDTO>();
            if (string.IsNullOrWhiteSpace(message?.Email) || !message.Email.Contains('@') || string.IsNullOrWhiteSpace(message.Message))
            {
                return Results.Json(Api.Failed("An e-mail and a message are required."));
            }

            lock (s.Gate)
            {
                var business = s.Business(ctx.BusinessId(message.BusinessId));
                AccountEndpoints.Mail(s, business.ContactMailToList, "Contacto: " + message.Subject, $"{message.Name} <{message.Email}>: {message.Message}");
                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/MailList/{biz}", (Store s, string biz) =>
            Results.Json(new { MailListId = "newsletter", BusinessId = s.Business(Api.Clean(biz)).BusinessId, Name = "Boletín de ofertas", Active = true }));
        app.MapAny("api/MailList/Subscribe/{biz}", async (HttpContext ctx, Store s) =>
        {
            var subscription = await ctx.Body<MailListDTO>();
            var email = subscription?.Email?.Trim();
            if (string.IsNullOrWhiteSpace(email) || !email.Contains('@'))
            {
                return Results.Json(Api.Failed("A valid e-mail is required."));
            }

            lock (s.Gate)
            {
                if (s.Messages.OfType<Subscriber>().Any(m => m.Email.Equals(email, StringComparison.OrdinalIgnoreCase)))
                {
                    return Results.Json(Api.Failed("ALREADYSUBSCRIBED"));
                }

                s.Messages.Add(new Subscriber(email, subscription.UserName, DateTime.Now));
                AccountEndpoints.Mail(s, email, "Suscripción confirmada", "Recibirás nuestras ofertas en este correo.");
                return Results.Json(Api.Done());
            }
        });

        // ----- Outside services answered locally: Google Places and reCAPTCHA -----
        app.MapAny("api/GoogleMap/place/autocomplete/{input}", (Store s, string input) =>
        {
            // Unlike Google Places Autocomplete, which searches Google's own place data, this stub
            // matches only the seeded places. The input and each description go through
            // CatalogEndpoints.Fold, and the input is split on spaces. A place is kept only when
            // every word appears somewhere in its description, in any order. Blank or missing
            // input gives an empty prediction list.
            var text = Api.Clean(input)?.Trim() ?? string.Empty;
            return Results.Json(new GoogleAutoCompleteModel
            {
                Predictions = s.Seed.Places.Where(p => text.Length > 0 && CatalogEndpoints.Fold(text).Split(' ', StringSplitOptions.RemoveEmptyEntries)
                        .All(word => CatalogEndpoints.Fold(p.Description).Contains(word)))
                    .Select(p => new Prediction { Description = p.Description, PlaceId = p.PlaceId }).ToList(),
            });
        });
        // Place Details here looks up only the seeded places by exact id and fills nothing but
        // Result.Geometry.Location, with no call to Google. An id not among them gives a model
        // with no Result set.
        app.MapAny("api/GoogleMap/place/details/{placeId}", (Store s, string placeId) =>
        {
            var place = s.Seed.Places.FirstOrDefault(p => p.PlaceId == Api.Clean(placeId));
            return Results.Json(place == null ? new GooglePlaceDetailModel() : new GooglePlaceDetailModel
            {
                Result = new GooglePlaceDetailModel.PlaceResult
                {
                    Geometry = new GooglePlaceDetailModel.PlaceGeometry { Location = new GooglePlaceDetailModel.PlaceLocation { Lat = (double)place.Lat, Lng = (double)place.Lng } },
                },
            });
        });
        app.MapAny("api/GoogleReCaptcha/ReCaptchaPublicKey", (Store s) => Results.Text(s.ReCaptchaPublicKey));
        // Google's reCAPTCHA verification checks the token with Google and can reject it. This
        // stub never contacts Google and accepts any non-blank value under a key named Response,
        // in any letter case. It fails only when that value is missing or blank, and a null body
        // becomes an empty dictionary.
        app.MapAny("api/GoogleReCaptcha/Validate", async (HttpContext ctx) =>
        {
            var answer = await ctx.Body<Dictionary<string, string>>() ?? [];
            var response = answer.FirstOrDefault(p => p.Key.Equals("Response", StringComparison.OrdinalIgnoreCase)).Value;
            return Results.Json(string.IsNullOrWhiteSpace(response) ? Api.Failed("The reCAPTCHA answer is missing.") : Api.Done());
        });
    }

    private static List<UserAddressModel> AddressesOf(Store s, string userId) =>
        userId == null ? [] : s.Addresses.Where(a => a.UserId == userId).OrderByDescending(a => a.IsDefault == true).ToList();

    private static UserAddressModel DefaultAddress(Store s, string userId) =>
        AddressesOf(s, userId).FirstOrDefault(a => a.IsDefault == true) ?? AddressesOf(s, userId).FirstOrDefault();

    private static IEnumerable<CatalogItem> Wishes(Store s, string userId, string keywords) =>
        userId != null && s.WishLists.TryGetValue(userId, out var codes)
            ? codes.Select(s.Product).Where(p => p != null && CatalogEndpoints.Matches(s, p, keywords) >= 0)
            : [];

    private static HttpResult Wish(HttpContext ctx, Store s, string uid, string productCode, bool add, bool remove)
    {
        var account = ctx.Account(s, uid);
        var product = s.Product(Api.Clean(productCode));
        if (account == null || product == null)
        {
            return Api.Failed("Sign in to keep a wish list.");
        }

        var list = s.WishLists.TryGetValue(account.Id, out var existing) ? existing : s.WishLists[account.Id] = [];
        if (list.Contains(product.Code))
        {
            if (!remove)
            {
                return Api.Done("Exists");
            }

            list.Remove(product.Code);
            return Api.Done("Deleted");
        }

        if (!add)
        {
            return Api.Failed("NotInWishList");
        }

        list.Insert(0, product.Code);
        return Api.Done("Inserted");
    }

    private static IEnumerable<UserInboxModel> Inbox(HttpContext ctx, Store s, string uid)
    {
        var userId = ctx.Account(s, uid)?.Id;
        return s.Inbox.Where(i => i.UserId == userId && i.Message.EndDate >= DateTime.Now).Select(i => i.Message);
    }

    private static HttpResult Availability(Store s, ValidateAvailabilityDTO request, bool onlyDate)
    {
        if (!DateTime.TryParseExact(request?.Date, "yyyy/MM/dd hh:mm tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out var when))
        {
            return Api.Failed("INVALIDDATE");
        }

        var office = s.BranchOffice(request.BranchOfficeId);
        if (office == null || (request.ServiceType == "OrderPicking" ? office.PickUp != true : office.Delivery != true))
        {
            return Api.Failed("SERVICENOTAVAILABLE");
        }

        var hours = s.Seed.OpeningHours.GetValueOrDefault(when.DayOfWeek.ToString());
        if (hours is not { Length: 2 } || when.Date < DateTime.Today)
        {
            return Api.Failed("CLOSED");
        }

        if (onlyDate)
        {
            return Api.Done();
        }

        if (!StartEndpoints.IsOpen(s, when))
        {
            return Api.Failed("OUTOFHOURS");
        }

        var advance = request.SkipHoursInAdvance ? TimeSpan.Zero : TimeSpan.FromHours(1);
        return when < DateTime.Now + advance ? Api.Failed("HOURSINADVANCE") : Api.Done();
    }

    private static double Distance(double lat1, double lng1, double lat2, double lng2)
    {
        const double earthKm = 6371;
        var dLat = (lat2 - lat1) * Math.PI / 180;
        var dLng = (lng2 - lng1) * Math.PI / 180;
        var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
        return earthKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
    }

    private sealed record Subscriber(string Email, string Name, DateTime Date);
}
