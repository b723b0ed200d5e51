// Stands in for the store backend's start-up routes and for the outside page-templates file and IP-geolocation service.
using System.Globalization;
using TelvoFen.Shared.Comparers;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Business;
using TelvoFen.Shared.Models.Calendars;
using TelvoFen.Shared.Models.Menu;
using TelvoFen.Shared.Models.PropertiesByLanguage;
using TelvoFen.Shared.ViewModels;

namespace StoreApi.Endpoints;

public static class StartEndpoints
{
    public static void MapStartEndpoints(this IEndpointRouteBuilder app)
    {
        var config = app.ServiceProvider.GetRequiredService<IConfiguration>();
        var appVersion = config.GetValue("StoreApi:AppVersion", 1);
        var updateMode = config["StoreApi:AppUpdateMode"] ?? "UPDATE";

        // ----- Token -----
        app.MapAny("api/Token", (HttpContext ctx, Store s) =>
        {
            lock (s.Gate) return Results.Text(s.IssueToken(ctx.UserId(s)));
        });
        app.MapAny("api/Token/Validate", (HttpContext ctx, Store s) =>
        {
            var authorization = ctx.Request.Headers.Authorization.ToString();
            lock (s.Gate) return Results.Json(authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && s.TokenUser(authorization[7..].Trim()) != null);
        });
        app.MapAny("api/Token/PaymentToken", async (HttpContext ctx, Store s) =>
        {
            var body = await ctx.Body<PaymentTokenRequest>();
            lock (s.Gate)
            {
                var orderId = body?.ExtraProperties?.GetValueOrDefault("OrderId");
                if (orderId == null || !s.Orders.ContainsKey(orderId))
                {
                    return Results.Json(Api.Failed("Unknown order."));
                }

                var token = Store.NewCode(40);
                s.PaymentTokens[token] = (Api.Clean(body.UserId) ?? ctx.UserId(s), orderId, DateTime.UtcNow.AddMinutes(body.ExpiredTimeInMinutes <= 0 ? 30 : body.ExpiredTimeInMinutes));
                return Results.Json(Api.Done(value: token));
            }
        });

        // ----- Business -----
        app.MapAny("api/Business/GetBusinessByURL/{businessId}", (Store s, string businessId) => Results.Json(s.Business(Api.Clean(businessId))));
        app.MapAny("api/Business/BasicData", (Store s, string businessId) =>
        {
            BusinessSettings b = s.Business(Api.Clean(businessId));
            return Results.Json(new BusinessDTO
            {
                BusinessId = b.BusinessId, BusinessName = b.BusinessName, BusinessLogo = b.BusinessLogo, BusinessURL = b.BusinessUrl,
                ContactMailToList = b.ContactMailToList, CurrencyCode = b.CurrencyCode, CurrencySymbol = b.CurrencySymbol, CurrencyNum = b.CurrencyNum,
                GoogleAnalyticsId = b.GoogleAnalyticsId, Address = b.Address, Phone = b.Phone, ForceHTTPS = b.ForceHttps, CountryCode = b.CountryCode,
                Language = b.Language, MainCatalog = b.MainCatalog, MainCategoryCode = b.MainCategoryCode, BusinessTax = b.BusinessTax,
                PublicKey = b.PublicKey, Services = b.Services, Favicon = b.Favicon, manifestJson = b.manifestJson, SocialMedia = b.SocialMedia,
                CustomFields = b.CustomFields, MetaInformation = b.MetaInformation,
            });
        });
        app.MapAny("api/Business/DialingCodes/{biz}", (Store s) => Results.Json(s.Seed.DialingCodes));
        app.MapAny("api/Business/Genders/{biz}", (Store s, string biz) =>
            Results.Json(s.Seed.Genders.Select(g => new TelvoFen.Shared.DTO.Business.BusinessGenderModel { BusinessId = s.Business(Api.Clean(biz)).BusinessId, GenderCode = g.GenderCode, GenderName = g.GenderName })));
        app.MapAny("api/Business/TermnsAndCondition/{biz}/{lang}", (Store s, string biz, string lang) =>
        {
            var language = Api.Clean(lang) ?? "es";
            return Results.Json(new TermsAndConditionModel
            {
                TermsAndConditionId = "terms-" + language,
                BusinessId = s.Business(Api.Clean(biz)).BusinessId,
                TermsAndConditionCode = "CHECKOUT",
                TermsAndConditionType = "HTML",
                Language = language,
                ApplicationType = "PWA",
                TermsAndConditionValue = s.Seed.TermsAndConditions.GetValueOrDefault(language) ?? s.Seed.TermsAndConditions.GetValueOrDefault("es"),
            });
        });
        app.MapAny("api/Business/ConvertAmount/{amount}/{biz}/{toCurrency}", (Store s, string amount, string biz, string toCurrency) =>
            Results.Json(Math.Round(Api.Number(amount) * Rate(s.Business(Api.Clean(biz)).CurrencyCode, Api.Clean(toCurrency)), 2)));
        app.MapAny("api/Business/CurrentTime", () =>
            Results.Json(new Dictionary<string, string> { ["utcTime"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) }));
        app.MapAny("api/Business/Session/{language}", (HttpContext ctx, string language) =>
        {
            ctx.Response.Cookies.Append("StoreLanguage", Api.Clean(language) ?? "es", new CookieOptions { Path = "/", SameSite = SameSiteMode.Lax });
            return Results.Json(new Dictionary<string, string> { ["language"] = Api.Clean(language) ?? "es" });
        });
        app.MapAny("api/CurrencyExchangeRate/{biz}/{from}/{to}", (string from, string to) =>
        {
            var rate = Rate(Api.Clean(from), Api.Clean(to));
            return Results.Json(new { Success = rate > 0, Data = new { BaseCurrency = Api.Clean(from), TargetCurrency = Api.Clean(to), Rate = rate } });
        });
        app.MapAny("api/TransferSettings/{biz}", (Store s) => Results.Json(s.Seed.TransferSettings));
        app.MapAny("api/Order/BusinessCustomFields/SpecificFieldsByHost", async (HttpContext ctx, Store s) =>
        {
            var names = await ctx.Body<List<string>>() ?? [];
            var fields = s.Business(ctx.BusinessId()).CustomFields;
            var values = fields == null ? [] : typeof(CustomFieldsDTO).GetProperties()
                .Where(p => names.Contains(p.Name, StringComparer.OrdinalIgnoreCase))
                .ToDictionary(p => p.Name, p => p.GetValue(fields)?.ToString());
            return Results.Json(values);
        });

        // ----- Calendars: the business opening hours -----
        app.MapAny("api/Calendars/AvailabilityDateTime/{date}/{biz}", (Store s, string date) =>
        {
            if (!DateTime.TryParseExact(Api.Clean(date), "yyyy-MM-dd hh:mm tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out var when))
            {
                return Results.Json(new AvailabilityResultModel { Success = false, Data = "Invalid date." });
            }

            var open = IsOpen(s, when);
            return Results.Json(new AvailabilityResultModel
            {
                Success = open && when >= DateTime.Now.AddMinutes(-5),
                Data = open ? "AVAILABLE" : "CLOSED",
                NextDateTime = NextOpening(s, when),
            });
        });

        // ----- CMS pages, header, footer, menus, styles -----
        app.MapAny("api/PWAPages/{biz}/{lang}", (Store s, string biz) => Results.Json(Templates(s, Api.Clean(biz))));
        app.MapGet("{biz}/Pwa/Content/{platform}/components.json", (Store s, string biz, string platform) =>
            Results.Json(Templates(s, biz).Where(t => t.TemplatePlatforms?.Contains(platform, StringComparer.OrdinalIgnoreCase) ?? true)));
        app.MapGet("Pwa/Content/{platform}/components.json", (Store s, string platform) =>
            Results.Json(Templates(s, null).Where(t => t.TemplatePlatforms?.Contains(platform, StringComparer.OrdinalIgnoreCase) ?? true)));
        app.MapAny("api/Styles/ThemeColor/{templateId}", (Store s, HttpContext ctx) =>
            Results.Json(new HttpStringResult { Value = s.Business(ctx.BusinessId()).ThemeColor }));
        app.MapAny("api/Styles/Theme/Color/{colorName}/{templateId}", (Store s, HttpContext ctx, string colorName) =>
        {
            var business = s.Business(ctx.BusinessId());
            var color = Api.Clean(colorName)?.ToLowerInvariant() switch
            {
                "primary" or "theme" or "themecolor" => business.ThemeColor,
                "background" => business.manifestJson?.BackgroundColor,
                _ => business.manifestJson?.ThemeColor,
            };
            return Results.Json(new HttpStringResult { Value = color });
        });
        app.MapAny("api/Menu/ByName/{menuName}/{biz}/{lang}", (Store s, string menuName) =>
            Results.Json(MenuItems(s.Seed.Menus.FirstOrDefault(m => string.Equals(m.Name, Api.Clean(menuName), StringComparison.OrdinalIgnoreCase)))));
        app.MapAny("api/Menu/{menuId}/{biz}/{lang}", (Store s, string menuId) =>
            Results.Json(MenuItems(s.Seed.Menus.FirstOrDefault(m => m.Id == Api.Clean(menuId) || m.Name == Api.Clean(menuId)))));
        app.MapAny("api/CustomModal", async (HttpContext ctx, Store s) =>
        {
            var request = await ctx.Body<CustomModalDTO>() ?? new CustomModalDTO { CurrentUrlPage = "/" };
            var signedIn = s.FindAccount(ctx.UserId(s)) != null;
            var modal = s.Seed.CustomModals
                .Where(m => m.CustomModalIsActive && string.Equals(m.CustomModalIn, request.CurrentUrlPage, StringComparison.OrdinalIgnoreCase))
                .Where(m => m.CustomModalShowTo switch { "AUTHENTICATED" => signedIn, "ANONYMOUS" => !signedIn, _ => true })
                .Where(m => string.IsNullOrEmpty(m.CustomModalSpecificObjectList) || m.CustomModalSpecificObjectList.Split(',')
                    .Any(code => code == request.ProductCode || code == request.CategoryCode))
                .OrderBy(m => m.CustomModalPriority)
                .FirstOrDefault();
            return Results.Json(modal);
        });
        app.MapAny("api/Gallery/ByName/{name}/{biz}/{lang}", (Store s, string name) =>
            Results.Json(s.Seed.Galleries.GetValueOrDefault(Api.Clean(name) ?? string.Empty) ?? []));
        app.MapAny("api/Gallery/StatusGallery/{biz}/{name}", (Store s, string name) =>
            Results.Json(s.Seed.Galleries.TryGetValue(Api.Clean(name) ?? string.Empty, out var files) && files.Count > 0));
        app.MapAny("api/PropertiesByLanguage/ValueByName/{biz}/{lang}/{propertyName}", (Store s, string lang, string propertyName) =>
            Results.Json(Property(s, Api.Clean(lang), Api.Clean(propertyName))));
        app.MapAny("api/PropertiesByLanguage/ValueByObjectId/{biz}/{lang}/{objectId}/{propertyName}", (Store s, string lang, string objectId, string propertyName) =>
            Results.Json(Property(s, Api.Clean(lang), Api.Clean(objectId) + "." + Api.Clean(propertyName)) ?? Property(s, Api.Clean(lang), Api.Clean(propertyName))));
        app.MapAny("api/Blog/{biz}/{lang}", (Store s, string biz, string lang) =>
            Results.Json(s.Seed.Blog.Select((c, i) => new TelvoFen.Shared.Models.BlogPost.CategoryPostModel
            {
                PostCategoriesId = c.Id, BusinessId = s.Business(Api.Clean(biz)).BusinessId, PostCategoriesCategoryName = c.Name,
                PostCategoriesDate = s.Started, PostCategoriesOrder = i + 1, LanguageId = Api.Clean(lang) ?? "es",
            })));
        app.MapAny("api/Blog/Posts/{categoryId}/{biz}/{lang}", (Store s, string categoryId) =>
            Results.Json(s.Seed.Blog.FirstOrDefault(c => c.Id == Api.Clean(categoryId))?.Posts.Select(p => Post(c: categoryId, p)) ?? []));
        app.MapAny("api/Post/{pageId}/{categoryId}/{biz}/{lang}", (Store s, string pageId, string categoryId) =>
        {
            var post = s.Seed.Blog.SelectMany(c => c.Posts).FirstOrDefault(p => p.Id == Api.Clean(pageId));
            return Results.Json(post == null ? null : Post(categoryId, post));
        });
        // Like the S3 folder listing it stands in for, the answer starts with the folder itself, which the Reglamentos page drops.
        // The seeded regulations are the seeded businesses'; another business's folder is empty.
        app.MapAny("api/S3/Regulations", (Store s, string businessId) =>
            Results.Json(s.Seed.Businesses.Any(b => string.Equals(b.BusinessId, businessId, StringComparison.OrdinalIgnoreCase))
                ? s.Seed.Regulations.Prepend(new TelvoFen.Shared.DTO.S3.RegulationDTO { Name = "Regulations/", Url = "docs/" }) : []));

        // ----- application version, visits, device -----
        app.MapAny("api/Manifest/Version", () => Results.Json(Api.Done(updateMode, appVersion.ToString(CultureInfo.InvariantCulture))));
        app.MapPost("stub/manifest/version", () => Results.Json(Api.Done(updateMode, (++appVersion).ToString(CultureInfo.InvariantCulture))));
        app.MapAny("api/VisitLogs/InsertSession/{biz}/{sessionId}/{uid}", (HttpContext ctx, Store s, string biz, string sessionId, string uid) =>
            Visit(s, "InsertSession", Api.Clean(biz), Api.Clean(sessionId), Api.Clean(uid), null));
        app.MapAny("api/VisitLogs/SaveSession/{sessionId}/{uid}", (Store s, string sessionId, string uid) =>
            Visit(s, "SaveSession", null, Api.Clean(sessionId), Api.Clean(uid), null));
        app.MapAny("api/VisitLogs/{biz}/{sessionId}/{uid}", (Store s, string biz, string sessionId, string uid, string url) =>
            Visit(s, "Visit", Api.Clean(biz), Api.Clean(sessionId), Api.Clean(uid), url));
        app.MapAny("api/UserInfo/Ip", (HttpContext ctx) => Results.Text(ctx.Connection.RemoteIpAddress?.MapToIPv4().ToString() ?? "127.0.0.1"));
        app.MapGet("ipgeo", (Store s, string ip) =>
        {
            // Stands in for the outside IP-geolocation service: every address of this machine is placed at the business address.
            var business = s.Seed.Businesses[0];
            var city = business.Address?.Split(',').LastOrDefault()?.Trim() ?? string.Empty;
            // Only the city and the country code come from the business; the country name, capital
            // and state are the same constant strings for every request, and the ip argument is
            // only echoed back, whereas a geolocation lookup answers from the address it is given.
            var answer = new Dictionary<string, string>
            {
                ["ip"] = ip, ["country_name"] = "Colombia", ["country_code2"] = business.CountryCode, ["country_capital"] = "Bogotá", ["state_prov"] = "Bogotá D.C.", ["city"] = city,
            };

            // The service answers in snake_case; the same values go out under the C# names too, for a reader without name attributes.
            foreach (var (key, value) in answer.ToList())
            {
                answer[string.Concat(key.Split('_').Select(part => char.ToUpperInvariant(part[0]) + part[1..]))] = value;
            }

            return Results.Json(answer);
        });
    }

    private static readonly Dictionary<string, decimal> UsdRates = new(StringComparer.OrdinalIgnoreCase)
    {
        ["USD"] = 1m, ["COP"] = 4000m, ["MXN"] = 17m, ["EUR"] = 0.92m,
    };

    private static decimal Rate(string from, string to) =>
        from != null && to != null && UsdRates.TryGetValue(from, out var f) && UsdRates.TryGetValue(to, out var t) ? t / f : 0;

    private static List<TemplatesModel> Templates(Store s, string businessId)
    {
        var business = s.Business(businessId);
        foreach (var page in s.Seed.Templates.SelectMany(t => t.Pages))
        {
            page.BusinessId = business.BusinessId;
        }

        return s.Seed.Templates;
    }

    private static List<MenuModel> MenuItems(SeedMenu menu) => menu?.Items.OrderBy(i => i.SortOrder).ToList() ?? [];

    private static PropertiesByLanguagesModel Property(Store s, string language, string name)
    {
        var value = s.Seed.Properties.GetValueOrDefault(language ?? "es")?.GetValueOrDefault(name ?? string.Empty)
                    ?? s.Seed.Properties.GetValueOrDefault("es")?.GetValueOrDefault(name ?? string.Empty);
        return value == null ? null : new PropertiesByLanguagesModel { PropertyValue = value };
    }

    private static object Post(string c, SeedPost p) => new { Id = p.Id, CategoryId = Api.Clean(c), Title = p.Title, Name = p.Title, Content = p.Html, Url = "/Post/" + p.Id };

    private static IResult Visit(Store s, string kind, string biz, string sessionId, string userId, string url)
    {
        lock (s.Gate)
        {
            s.Messages.Add(new { Kind = kind, BusinessId = biz, SessionId = sessionId, UserId = userId, Url = url, Date = DateTime.Now });
        }

        return Results.Json(Api.Done());
    }

    internal static bool IsOpen(Store s, DateTime when)
    {
        var hours = s.Seed.OpeningHours.GetValueOrDefault(when.DayOfWeek.ToString());
        if (hours is not { Length: 2 })
        {
            return false;
        }

        var time = when.TimeOfDay;
        return time >= TimeSpan.Parse(hours[0], CultureInfo.InvariantCulture) && time <= TimeSpan.Parse(hours[1], CultureInfo.InvariantCulture);
    }

    internal static DateTime? NextOpening(Store s, DateTime from)
    {
        for (var day = 0; day < 8; day++)
        {
            var date = from.Date.AddDays(day);
            var hours = s.Seed.OpeningHours.GetValueOrDefault(date.DayOfWeek.ToString());
            if (hours is not { Length: 2 })
            {
                continue;
            }

            var opens = date + TimeSpan.Parse(hours[0], CultureInfo.InvariantCulture);
            var closes = date + TimeSpan.Parse(hours[1], CultureInfo.InvariantCulture);
            if (from <= closes)
            {
                return from > opens ? from : opens;
            }
        }

        return null;
    }

    private sealed class PaymentTokenRequest
    {
        public string BusinessId { get; set; }
        public string ProcessPurpose { get; set; }
        public int ExpiredTimeInMinutes { get; set; }
        public string UserId { get; set; }
        public Dictionary<string, string> ExtraProperties { get; set; }
    }
}
