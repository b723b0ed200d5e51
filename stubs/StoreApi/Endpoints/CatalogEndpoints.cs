// Stands in for the store backend's catalog routes: categories, products, carousels, search, reviews and browsing history.
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.Extensions.Options;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.BrowsingHistory;
using TelvoFen.Shared.DTO.Requests;
using TelvoFen.Shared.DTO.UserRate;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Product;
using TelvoFen.Shared.Models.User;
using TelvoFen.Shared.Models.VariableReviews;

namespace StoreApi.Endpoints;

public static class CatalogEndpoints
{
    public static void MapCatalogEndpoints(this IEndpointRouteBuilder app)
    {
        // ----- Catalog -----
        app.MapAny("api/Catalog/AllProducts", async (HttpContext ctx, Store s) =>
        {
            var filter = await ctx.Body<FilterCatalogDTO>();
            string json;
            lock (s.Gate)
            {
                var userId = ctx.UserId(s);
                var branchOffice = Api.Clean(filter?.BranchOfficeId);
                var items = s.Products.OrderBy(p => p.SortOrder).ToList();
                var catalog = new CatalogModel
                {
                    Categories = s.CategoriesOf(filter?.BusinessId).ToList(),
                    Brands = items.Select(p => p.Seed.Brand).Distinct().OrderBy(b => b).ToList(),
                    Products = items.Select(p => s.ToCatalogProduct(p, userId, branchOffice)).ToList(),
                    MostViews = items.OrderByDescending(p => p.Views).Take(Math.Max(filter?.MostViewedProductsTake ?? 0, 7)).Select(p => s.ToCatalogProduct(p, userId, branchOffice)).ToList(),
                    MostSellers = items.OrderByDescending(p => p.Sold).Take(10).Select(p => s.ToCatalogProduct(p, userId, branchOffice)).ToList(),
                    CategoryDetails = CategoryDetails(s),
                    SoldProducts = items.Select(p => new ProductsSoldModel { ProductCode = p.Code, Quantity = p.Sold }).ToList(),
                    VariantFilters = [],
                    metaDescription = s.Business(filter?.BusinessId).MetaInformation?.FirstOrDefault()?.MetaDescription,
                    metaKeywords = s.Business(filter?.BusinessId).MetaInformation?.FirstOrDefault()?.MetaKeywords,
                    SelectedCategory = filter?.CategoryCode,
                    TotalRecords = items.Count,
                    TotalPages = 1,
                };
                json = JsonSerializer.Serialize(catalog, ctx.RequestServices.GetRequiredService<IOptions<JsonOptions>>().Value.SerializerOptions);
            }

            // The client hands this text to the JS mcCompress.decompress: base64 of gzip of UTF-8 JSON.
            using var buffer = new MemoryStream();
            using (var gzip = new GZipStream(buffer, CompressionLevel.Optimal))
            {
                gzip.Write(Encoding.UTF8.GetBytes(json));
            }

            return Results.Text(Convert.ToBase64String(buffer.ToArray()), "text/plain");
        });
        app.MapAny("api/Catalog/CategoryDetail/{biz}", (Store s) => Results.Json(CategoryDetails(s)));
        app.MapAny("api/Catalog/Brands", (Store s) => Results.Json(s.Products.Select(p => p.Seed.Brand).Distinct().OrderBy(b => b).ToList()));
        app.MapAny("api/Catalog/AllCategories/{biz}/{lang}", (Store s, string biz) =>
        {
            lock (s.Gate) return Results.Json(s.CategoriesOf(Api.Clean(biz)).OrderBy(c => c.SortOrder).ToList());
        });
        app.MapAny("api/Catalog/Categories/Tree/{biz}/{lang}/{catalog}/{isCatalog}", (Store s, string catalog) =>
        {
            lock (s.Gate) return Results.Json(s.Tree(Api.Clean(catalog) ?? "Catalog"));
        });
        app.MapAny("api/Catalog/Products", async (HttpContext ctx, Store s) =>
        {
            var filter = await ctx.Body<FilterCatalogDTO>() ?? new FilterCatalogDTO { CategoryCode = "Catalog", PageIndex = 1, PageSize = 20 };
            lock (s.Gate) return Results.Json(Find(s, filter, ctx.UserId(s), Api.Clean(filter.BranchOfficeId)));
        });
        app.MapAny("api/Catalog/MostSellers/{biz}/{categoryCode}/{lang}", (HttpContext ctx, Store s, string categoryCode) =>
        {
            lock (s.Gate) return Results.Json(InCategory(s, Api.Clean(categoryCode), true).OrderByDescending(p => p.Sold).Take(12).Select(p => s.ToProduct(p, ctx.UserId(s))).ToList());
        });
        app.MapAny("api/Catalog/ProductDeals/{biz}/{lang}", (HttpContext ctx, Store s) =>
        {
            lock (s.Gate) return Results.Json(s.Products.Where(p => p.HasDiscount).OrderByDescending(p => p.Sold).Select(p => s.ToProduct(p, ctx.UserId(s))).ToList());
        });

        // ----- Products (business) and BranchOfficeProduct (per branch office) -----
        foreach (var (prefix, withOffice) in new[] { ("api/Products", false), ("api/BranchOfficeProduct", true) })
        {
            var bo = withOffice ? "/{bo}" : string.Empty;
            app.MapAny($"{prefix}/GetCarouselProducts/{{biz}}{bo}/{{lang}}/{{type}}/{{customFields}}/{{combos}}", (HttpContext ctx, Store s, string type, string bo) =>
            {
                lock (s.Gate) return Results.Json(Carousels(s, Api.Clean(type), ctx.UserId(s), Api.Clean(bo)));
            });
            app.MapAny($"{prefix}/CarouselByCategories/{{biz}}{bo}/{{lang}}/{{categories}}/{{a}}/{{b}}", (HttpContext ctx, Store s, string categories, string bo) =>
            {
                lock (s.Gate)
                {
                    var codes = (Api.Clean(categories) ?? string.Empty).Split(['|', ',', ';'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    return Results.Json(codes.Distinct().ToDictionary(c => c, c => InCategory(s, c, true).Select(p => s.ToProduct(p, ctx.UserId(s), Api.Clean(bo))).ToList()));
                }
            });
            app.MapAny($"{prefix}/StatusProductsByCategoryCode/{{biz}}{bo}/{{cat}}/{{status}}/{{lang}}", (HttpContext ctx, Store s, string cat, string status, string bo) =>
            {
                var parts = (Api.Clean(status) ?? "MOSTSELLERS:12").Split(':');
                var take = parts.Length > 1 ? Api.Int(parts[1], 12) : 12;
                lock (s.Gate)
                {
                    var items = InCategory(s, Api.Clean(cat) ?? "Catalog", true);
                    items = parts[0].ToUpperInvariant() switch
                    {
                        "MOSTVIEWED" => items.OrderByDescending(p => p.Views),
                        "NEW" => items.OrderByDescending(p => p.Created),
                        _ => items.OrderByDescending(p => p.Sold),
                    };
                    return Results.Json(items.Take(take).Select(p => s.ToProduct(p, ctx.UserId(s), Api.Clean(bo))).ToList());
                }
            });
            app.MapAny($"{prefix}/MostSellerRelatedProductsByUser/Paginated/{{biz}}{bo}/{{lang}}/{{sort}}/{{uid}}/{{size}}/{{index}}/{{seed}}/{{keywords}}",
                (HttpContext ctx, Store s, string uid, string size, string index, string keywords, string bo) =>
                {
                    lock (s.Gate)
                    {
                        var user = Api.Clean(uid) ?? ctx.UserId(s);
                        var bought = s.Orders.Values.Where(o => !o.IsCart && o.Head.UserId == user).SelectMany(o => o.Lines.Select(l => l.IdReference)).ToHashSet();
                        return Results.Json(Related(s, bought, keywords).OrderByDescending(p => p.Sold).Page(Api.Int(size, 10), Api.Int(index, 1))
                            .Select(p => s.ToProduct(p, user, Api.Clean(bo))).ToList());
                    }
                });
            app.MapAny($"{prefix}/RelationalProductsByMostViewedProducts/{{biz}}{bo}/{{lang}}/{{sort}}/{{uid}}/{{size}}/{{index}}/{{seed}}/{{keywords}}",
                (HttpContext ctx, Store s, string uid, string size, string index, string keywords, string bo) =>
                {
                    lock (s.Gate)
                    {
                        var user = Api.Clean(uid) ?? ctx.UserId(s);
                        var viewed = s.Views.Where(v => v.UserId == user && !v.Deleted).Select(v => v.ProductCode).ToHashSet();
                        return Results.Json(Related(s, viewed, keywords).OrderByDescending(p => p.Views).Page(Api.Int(size, 10), Api.Int(index, 1))
                            .Select(p => s.ToProduct(p, user, Api.Clean(bo))).ToList());
                    }
                });
            app.MapAny($"{prefix}/MostViewedProductsByUser/{{biz}}{bo}/{{lang}}/{{uid}}/{{size}}/{{index}}/{{keywords}}",
                (HttpContext ctx, Store s, string uid, string size, string index, string keywords, string bo) =>
                {
                    lock (s.Gate)
                    {
                        var user = Api.Clean(uid) ?? ctx.UserId(s);
                        return Results.Json(s.Views.Where(v => v.UserId == user && !v.Deleted)
                            .GroupBy(v => v.ProductCode).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Max(v => v.Date))
                            .Select(g => s.Product(g.Key)).Where(p => p != null && Matches(s, p, Api.Clean(keywords)) >= 0)
                            .Page(Api.Int(size, 10), Api.Int(index, 1)).Select(p => s.ToProduct(p, user, Api.Clean(bo))).ToList());
                    }
                });
        }

        app.MapAny("api/Products/ProductsOnOffer/{biz}/{lang}/{top}/{sortBy}/{bo}", (HttpContext ctx, Store s, string top, string sortBy, string bo) =>
        {
            lock (s.Gate) return Results.Json(Offers(s, Api.Int(top, 12), Api.Clean(sortBy), ctx.UserId(s), Api.Clean(bo)));
        });
        app.MapAny("api/BranchOfficeProduct/Discounts/{biz}/{bo}/{lang}/{top}/{sortBy}", (HttpContext ctx, Store s, string top, string sortBy, string bo) =>
        {
            lock (s.Gate) return Results.Json(Offers(s, Api.Int(top, 12), Api.Clean(sortBy), ctx.UserId(s), Api.Clean(bo)));
        });
        app.MapAny("api/Products/CategoryPath/{biz}/{lang}/{productCode}", (Store s, string productCode) =>
        {
            var item = s.Product(Api.Clean(productCode));
            var path = new List<CategoryPathModel>();
            var code = item?.Seed.Categories.FirstOrDefault();
            while (s.Seed.Categories.FirstOrDefault(c => c.CategoryCode == code) is CategoriesModel category)
            {
                path.Insert(0, new CategoryPathModel { CategoryCode = category.CategoryCode, CategoryName = category.CategoryName });
                code = category.ParentCategory;
            }

            // The path starts at the catalog: the breadcrumb links its categories under the first entry and lists the rest.
            if (code != null)
            {
                path.Insert(0, new CategoryPathModel { CategoryCode = code, CategoryName = code });
            }

            return Results.Json(path);
        });
        app.MapAny("api/Products/SelectedProducts/{biz}/{lang}/{bo}", async (HttpContext ctx, Store s, string bo) =>
        {
            var codes = await ctx.Body<List<string>>() ?? [];
            lock (s.Gate) return Results.Json(codes.Distinct().Select(s.Product).Where(p => p != null).Select(p => s.ToProduct(p, ctx.UserId(s), Api.Clean(bo))).ToList());
        });
        app.MapAny("api/Products/detail/{biz}/{productCode}/{lang}", (HttpContext ctx, Store s, string productCode) =>
        {
            lock (s.Gate)
            {
                var item = s.Product(Api.Clean(productCode));
                return item == null ? Results.Json<ProductModel>(null) : Results.Json(s.ToProduct(item, ctx.UserId(s), null, true));
            }
        });
        app.MapAny("api/BranchOfficeProduct/{productCode}/{biz}/{bo}/{lang}", (HttpContext ctx, Store s, string productCode, string bo) =>
        {
            lock (s.Gate)
            {
                var item = s.Product(Api.Clean(productCode));
                return item == null ? Results.Json<ProductModel>(null) : Results.Json(s.ToProduct(item, ctx.UserId(s), Api.Clean(bo), true));
            }
        });
        app.MapAny("api/Products/Reviews/{biz}/{lang}/{productCode}", (Store s, string productCode) =>
        {
            lock (s.Gate) return Results.Json(s.Product(Api.Clean(productCode))?.Comments.OrderByDescending(c => c.Date).ToList() ?? []);
        });
        app.MapAny("api/Products/addComment", async (HttpContext ctx, Store s) =>
        {
            var comment = await ctx.Body<AddCommentDTO>();
            lock (s.Gate)
            {
                var item = s.Product(comment?.ProductCode);
                if (item == null || string.IsNullOrWhiteSpace(comment.Comment))
                {
                    return Results.Json(Api.Failed("A product and a comment are required."));
                }

                var account = ctx.Account(s, comment.UserId);
                item.Comments.Add(new CommentModel
                {
                    NickName = string.IsNullOrWhiteSpace(comment.NickName) ? account?.FullName ?? "Anónimo" : comment.NickName,
                    Resume = comment.Resume,
                    Comment = comment.Comment,
                    Points = Math.Clamp(comment.Rating, 0, 5),
                    Date = DateTime.Now,
                });
                return Results.Json(Api.Done());
            }
        });

        // ----- Search -----
        app.MapAny("api/Search/Products", async (HttpContext ctx, Store s) =>
        {
            var find = await ctx.Body<FindProductsDTO>() ?? new FindProductsDTO();
            lock (s.Gate) return Results.Json(Search(s, find.Keywords, find.Category, find.IncludeSubcategories, find.Brands, find.Pagesize, find.Pageindex, ctx.UserId(s), null));
        });
        app.MapAny("api/BranchOfficeSearch/{biz}/{bo}/{includeSub}/{keywords}/{lng}/{withVariants}/{pagesize}/{pageindex}/{category}",
            (HttpContext ctx, Store s, string bo, string includeSub, string keywords, string pagesize, string pageindex, string category) =>
            {
                lock (s.Gate) return Results.Json(Search(s, Api.Clean(keywords), Api.Clean(category), !string.Equals(includeSub, "false", StringComparison.OrdinalIgnoreCase),
                    null, Api.Int(pagesize, 20), Api.Int(pageindex, 1), ctx.UserId(s), Api.Clean(bo)));
            });

        // ----- Browsing history -----
        app.MapAny("api/BrowsingHistory/UserProductViewed", async (HttpContext ctx, Store s) =>
        {
            var viewed = await ctx.Body<UserProductViewedDto>();
            lock (s.Gate)
            {
                if (s.Product(viewed?.ProductCode) is CatalogItem item)
                {
                    item.Views++;
                }

                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/BrowsingHistory/BrowsingHistoryProduct", async (HttpContext ctx, Store s) =>
        {
            var viewed = await ctx.Body<BrowsingHistoryProductDto>();
            lock (s.Gate)
            {
                if (s.Product(viewed?.ProductCode) == null)
                {
                    return Results.Json(new BrowsingHistoryResult());
                }

                var record = new ViewRecord { BusinessId = viewed.BusinessId, UserId = Api.Clean(viewed.UserId) ?? ctx.UserId(s), ProductCode = viewed.ProductCode };
                s.Views.Add(record);
                return Results.Json(new BrowsingHistoryResult { HistoryId = record.HistoryId });
            }
        });
        app.MapAny("api/BrowsingHistory/UpdateDuration/{biz}/{productCode}/{uid}/{id}/{duration}", (Store s, string id, string duration) =>
        {
            lock (s.Gate)
            {
                var record = s.Views.FirstOrDefault(v => v.HistoryId == Api.Clean(id));
                if (record != null)
                {
                    record.DurationSeconds = (int)Api.Number(duration);
                }

                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/BrowsingHistory/DeleteProductViewed/{biz}/{productCode}/{uid}", (HttpContext ctx, Store s, string productCode, string uid) =>
        {
            lock (s.Gate)
            {
                var user = Api.Clean(uid) ?? ctx.UserId(s);
                var records = s.Views.Where(v => v.UserId == user && v.ProductCode == Api.Clean(productCode)).ToList();
                records.ForEach(v => v.Deleted = true);
                return Results.Json(records.Count > 0 ? Api.Done() : Api.Failed("Nothing to delete."));
            }
        });

        // ----- Ratings of orders and product reviews by variable -----
        app.MapAny("api/UserRate/Insert", async (HttpContext ctx, Store s) =>
        {
            var rating = await ctx.Body<SetRatingDTO>();
            lock (s.Gate)
            {
                var account = ctx.Account(s, rating?.UserId);
                if (account == null || rating.Rating is < 1 or > 5 || !s.Orders.TryGetValue(rating.ObjectId ?? string.Empty, out var order) || order.Head.UserId != account.Id)
                {
                    return Results.Json(Api.Failed("Only the buyer can rate an order, from 1 to 5."));
                }

                order.Properties["Rating"] = rating.Rating.ToString(CultureInfo.InvariantCulture);
                order.Properties["Review"] = rating.Review;
                s.Messages.Add(new UserLatestRateApprovedModel
                {
                    UserId = account.Id, UserFullName = account.FullName, Review = rating.Review, Objectid = rating.ObjectId, Rating = rating.Rating, CreationDate = DateTime.Now,
                });
                return Results.Json(Api.Done());
            }
        });
        app.MapAny("api/UserRate/LatestApproved/{biz}/{size}/{index}/{ratingType}", (Store s, string size, string index) =>
        {
            lock (s.Gate) return Results.Json(s.Messages.OfType<UserLatestRateApprovedModel>().OrderByDescending(r => r.CreationDate).Page(Api.Int(size, 10), Api.Int(index, 1)).ToList());
        });
        app.MapAny("api/VariableReviews", (Store s) =>
        {
            lock (s.Gate)
            {
                var ratings = s.Products.SelectMany(p => p.Comments).ToList();
                return Results.Json(new List<VariableReviewsModel>
                {
                    new() { Id = "quality", GroupId = "product", SortOrder = 1, Name = "Calidad", RateCount = ratings.Count },
                    new() { Id = "price", GroupId = "product", SortOrder = 2, Name = "Precio", RateCount = ratings.Count },
                    new() { Id = "delivery", GroupId = "order", SortOrder = 3, Name = "Entrega", RateCount = s.Messages.OfType<UserLatestRateApprovedModel>().Count() },
                });
            }
        });
    }

    private static List<CategoriesDetailModel> CategoryDetails(Store s) =>
        s.Products.SelectMany(p => p.Seed.Categories.Select(c => new CategoriesDetailModel { CategoryCode = c, ProductCode = p.Code, SortOrder = p.SortOrder, DetailType = "PRODUCT" })).ToList();

    internal static IEnumerable<CatalogItem> InCategory(Store s, string categoryCode, bool includeSubCategories)
    {
        if (string.IsNullOrEmpty(categoryCode) || string.Equals(categoryCode, "Catalog", StringComparison.OrdinalIgnoreCase) || string.Equals(categoryCode, "ALL", StringComparison.OrdinalIgnoreCase))
        {
            return s.Products;
        }

        var codes = includeSubCategories ? s.CategoryAndDescendants(categoryCode) : new HashSet<string>(StringComparer.OrdinalIgnoreCase) { categoryCode };
        return s.Products.Where(p => codes.Overlaps(p.Seed.Categories));
    }

    private static CatalogModel Find(Store s, FilterCatalogDTO filter, string userId, string branchOfficeId)
    {
        var all = InCategory(s, filter.CategoryCode ?? filter.Catalog, filter.IncludeSubCategories || string.IsNullOrEmpty(filter.CategoryCode)).ToList();
        var items = all.AsEnumerable();
        decimal FinalPrice(CatalogItem p) => s.FinalPriceAt(p, branchOfficeId);
        if (filter.Brands?.Count > 0)
        {
            items = items.Where(p => filter.Brands.Contains(p.Seed.Brand, StringComparer.OrdinalIgnoreCase));
        }

        if (filter.PriceStart > 0)
        {
            items = items.Where(p => FinalPrice(p) >= filter.PriceStart);
        }

        if (filter.PriceEnd > 0)
        {
            items = items.Where(p => FinalPrice(p) <= filter.PriceEnd);
        }

        if (filter.Rating > 0)
        {
            items = items.Where(p => p.Rating >= filter.Rating);
        }

        items = (filter.OrderBy ?? "DEFAULT").ToUpperInvariant() switch
        {
            "DEFAULT-DESC" => items.OrderByDescending(p => p.SortOrder),
            "NAME" => items.OrderBy(p => p.Seed.ProductName),
            "NAME-DESC" => items.OrderByDescending(p => p.Seed.ProductName),
            "PRODUCTCODE" => items.OrderBy(p => p.Code),
            "PRODUCTCODE-DESC" => items.OrderByDescending(p => p.Code),
            "PRICE" => items.OrderBy(FinalPrice),
            "PRICE-DESC" => items.OrderByDescending(FinalPrice),
            "CREATION" => items.OrderBy(p => p.Created),
            "CREATION-DESC" => items.OrderByDescending(p => p.Created),
            "MOSTVIEWED" => items.OrderBy(p => p.Views),
            "MOSTVIEWED-DESC" => items.OrderByDescending(p => p.Views),
            _ => items.OrderBy(p => p.SortOrder),
        };
        var found = items.ToList();
        var pageSize = filter.PageSize <= 0 ? 20 : filter.PageSize;
        var mostViewedIn = filter.MostViewedProductsIn ?? filter.CategoryCode;

        return new CatalogModel
        {
            Products = found.Page(pageSize, Math.Max(1, filter.PageIndex)).Select(p => s.ToCatalogProduct(p, userId, branchOfficeId)).ToList(),
            TotalRecords = found.Count,
            TotalPages = (found.Count + pageSize - 1) / pageSize,
            Brands = (filter.OnlyCategoryBrands ? all : s.Products).Select(p => p.Seed.Brand).Distinct().OrderBy(b => b).ToList(),
            Categories = filter.IncludeAllCategories ? s.CategoriesOf(filter.BusinessId).ToList()
                : s.CategoriesOf(filter.BusinessId).Where(c => c.ParentCategory == filter.CategoryCode || c.CategoryCode == filter.CategoryCode).ToList(),
            CategoryDetails = filter.IncludeTableCategoryDetails ? CategoryDetails(s) : [],
            MostViews = filter.IncludeMostViewProducts
                ? InCategory(s, mostViewedIn, true).OrderByDescending(p => p.Views).Take(filter.MostViewedProductsTake <= 0 ? 7 : filter.MostViewedProductsTake)
                    .Select(p => s.ToCatalogProduct(p, userId, branchOfficeId)).ToList()
                : [],
            MostSellers = filter.GetProductsSold ? all.OrderByDescending(p => p.Sold).Take(10).Select(p => s.ToCatalogProduct(p, userId, branchOfficeId)).ToList() : [],
            SoldProducts = filter.GetProductsSold ? all.Select(p => new ProductsSoldModel { ProductCode = p.Code, Quantity = p.Sold }).ToList() : [],
            VariantFilters = [],
            SelectedCategory = filter.CategoryCode,
            metaDescription = s.Seed.Categories.FirstOrDefault(c => c.CategoryCode == filter.CategoryCode)?.CategoryMetadescription,
            metaKeywords = s.Seed.Categories.FirstOrDefault(c => c.CategoryCode == filter.CategoryCode)?.CategoryMetakeywords,
        };
    }

    private static CarouselProductModel Carousels(Store s, string type, string userId, string branchOfficeId)
    {
        var carousel = new CarouselProductModel();
        foreach (var part in (type ?? string.Empty).Split('|', StringSplitOptions.RemoveEmptyEntries))
        {
            var pieces = part.Split(':');
            var take = pieces.Length > 1 ? Api.Int(pieces[1], 12) : 12;
            switch (pieces[0].Trim().ToUpperInvariant())
            {
                case "NEW":
                    carousel.New = s.Products.OrderByDescending(p => p.Created).Take(take).Select(p => s.ToProduct(p, userId, branchOfficeId)).ToList();
                    break;
                case "FEATURED":
                    carousel.Featured = s.Products.Where(p => p.Seed.ShowInFeatured).Take(take).Select(p => s.ToProduct(p, userId, branchOfficeId)).ToList();
                    break;
                case "MOSTVIEWED":
                    carousel.Mostviewed = s.Products.OrderByDescending(p => p.Views).Take(take).Select(p => s.ToProduct(p, userId, branchOfficeId)).ToList();
                    break;
            }
        }

        return carousel;
    }

    private static List<ProductModel> Offers(Store s, int top, string sortBy, string userId, string branchOfficeId)
    {
        var offers = s.Products.Where(p => p.HasDiscount);
        offers = string.Equals(sortBy, "BESTDISCOUNT", StringComparison.OrdinalIgnoreCase)
            ? offers.OrderByDescending(p => (p.Seed.Price - p.FinalPrice) / p.Seed.Price)
            : offers.OrderBy(p => p.DiscountEnds).ThenBy(p => p.SortOrder);
        return offers.Take(top <= 0 ? 12 : top).Select(p => s.ToProduct(p, userId, branchOfficeId)).ToList();
    }

    /// <summary>Products sharing a category with the given ones, the given ones excluded.</summary>
    private static IEnumerable<CatalogItem> Related(Store s, HashSet<string> codes, string keywords)
    {
        var categories = s.Products.Where(p => codes.Contains(p.Code)).SelectMany(p => p.Seed.Categories).ToHashSet();
        return s.Products.Where(p => !codes.Contains(p.Code) && (categories.Count == 0 || categories.Overlaps(p.Seed.Categories)) && Matches(s, p, Api.Clean(keywords)) >= 0);
    }

    /// <summary>How well a product matches the keywords: -1 for no match, 0 when there are no keywords.</summary>
    internal static int Matches(Store s, CatalogItem p, string keywords)
    {
        var words = Fold(keywords).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return 0;
        }

        var name = Fold(p.Seed.ProductName);
        var other = Fold(string.Join(' ', p.Seed.Brand, p.Seed.ProductDescription, p.Seed.Tags, p.Code,
            string.Join(' ', s.Seed.Categories.Where(c => p.Seed.Categories.Contains(c.CategoryCode)).Select(c => c.CategoryName))));
        var score = 0;
        foreach (var word in words)
        {
            var stem = word.Length > 4 ? word[..^1] : word;
            if (name.Contains(stem))
            {
                score += 3;
            }
            else if (other.Contains(stem))
            {
                score += 1;
            }
            else
            {
                return -1;
            }
        }

        return score;
    }

    internal static string Fold(string text)
    {
        var normalized = (text ?? string.Empty).ToLowerInvariant().Normalize(NormalizationForm.FormD);
        return new string(normalized.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
    }

    private static SearchResultDTO Search(Store s, string keywords, string category, bool includeSubcategories, List<string> brands, int pageSize, int pageIndex, string userId, string branchOfficeId)
    {
        var found = InCategory(s, category, includeSubcategories || string.IsNullOrEmpty(category))
            .Where(p => brands == null || brands.Count == 0 || brands.Contains(p.Seed.Brand, StringComparer.OrdinalIgnoreCase))
            .Select(p => (Item: p, Score: Matches(s, p, keywords)))
            .Where(x => x.Score >= 0)
            .OrderByDescending(x => x.Score).ThenByDescending(x => x.Item.Sold)
            .Select(x => x.Item);
        return new SearchResultDTO { Products = found.Page(pageSize <= 0 ? 20 : pageSize, Math.Max(1, pageIndex)).Select(p => s.ToProduct(p, userId, branchOfficeId)).ToList() };
    }
}
