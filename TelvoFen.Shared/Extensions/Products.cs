/*
 * Turns catalog products into the shared ProductModel and then into the component model that
 * renders a product card. The first step copies catalog fields and fills the remaining ones with
 * empty strings, empty lists and fixed flags. The second step builds the display strings: the
 * tax-inclusive price, the discount badge, and the detail and image links. It also attaches the
 * wish-list callback, the sign-in state and the server time. The two steps chain: ToProductModel,
 * then ToProductComponentModel with the store's currency symbol and tax percentage.
 */
using TelvoFen.Shared.Models;



namespace TelvoFen.Shared.Extensions
{
    public static class Products
    {
        public static IEnumerable<ProductModel> ToProductModel(this IEnumerable<ProductCatalogModel> listCatalogProducts)
        {
            // Select is deferred, so each enumeration of the result runs the mapping again and
            // yields new ProductModel objects. Changes made to items are lost if the sequence is
            // enumerated a second time. A null source throws ArgumentNullException.
            return listCatalogProducts.Select(product => ToProductModel(product));
        }

        public static ProductModel ToProductModel(this ProductCatalogModel product)
        {
            // Active is always true and ComboIsModifiable always false. Comments and Related start
            // as new empty lists. Color, Model, Tags, DiscountId, ImageFileName and
            // ImageRedirectTo start as empty strings. Some catalog names change here: Variants
            // becomes CustomFields, DiscountData becomes Discount and FeaturedImage becomes
            // ResourceLink.
            return new ProductModel
            {
                Active = true,
                Brand = product.Brand,
                BusinessId = product.BusinessId,
                CollectTax = product.CollectTax,
                Color = string.Empty,
                ComboIsModifiable = false,
                Comments = new List<CommentModel>(),
                CreationDate = product.CreationDate,
                Images = product.Images,
                CustomFields = product.Variants,
                DiscountId = string.Empty,
                Discount = product.DiscountData,
                DiscountValue = product.DiscountValue,
                ImageAlternativeText = product.ImageAlternativeText,
                ImageFileName = string.Empty,
                ImageRedirectTo = string.Empty,
                Price = product.Price,
                ProductName = product.ProductName,
                InStock = product.InStock,
                Model = string.Empty,
                ProductCode = product.ProductCode,
                ProductDescription = product.ProductDescription,
                ProductType = product.ProductType,
                Quantity = product.Quantity,
                Related = new List<ProductModel>(),
                ResourceLink = product.FeaturedImage,
                ShowInFeatured = product.ShowInFeatured,
                Tags = string.Empty,
                ProductsSold = product.ProductsSold,
                ViewsCount = product.ViewsCount,
                WithDiscount = product.WithDiscount,
                SaveInLocalStorageDate = product.SaveInLocalStorageDate,
                IsWish = product.IsWish,
            };
        }

        /// <summary>
        /// Tax is added only when CollectTax is set, and businessTax is read as a percentage. For
        /// example, Price 100, businessTax 19 and symbol "$" give 100 + 100 × 0.19 = 119, shown as
        /// "$ 119". The "#,##0.##" format adds group separators and drops trailing zero decimals,
        /// so 1234.50 shows as 1,234.5. A null ProductName leaves the detail link ending in a
        /// slash. The image link prefixes ResourceLink with a fixed Amazon S3 address.
        /// </summary>
        public static global::TelvoFen.Components.Models.Product.ProductModel ToProductComponentModel(this ProductModel product, string currencySymbol, Func<string, Task<(bool isOk, string message)>> insertToWishList, DateTime serverTime, bool isAuthenticated = false, decimal businessTax = 0)
        {
            // The discount block is built only when WithDiscount is set and Discount is not null;
            // otherwise it is null. A "DOLAR" royalties type shows a fixed amount, such as "-$5".
            // Any other type treats DiscountValue as a fraction, so 0.15 shows as "-15%". The
            // discounted price uses the product-level DiscountValue with no tax added.
            var productComponentModel = new global::TelvoFen.Components.Models.Product.ProductModel()
            {
                PriceFormatted = currencySymbol + " " + (product.Price + (product.CollectTax ? product.Price * (businessTax / 100) : 0)).ToString("#,##0.##"),
                ToggleToWishList = insertToWishList,
                HasDiscount = product.WithDiscount,
                ProductCode = product.ProductCode,
                ProductName = product.ProductName,
                Quantity = product.Quantity,
                UrlDetail = "/Product/Detail/" + product.ProductCode + "/" + (product.ProductName?.FriendlyQueryString() ?? string.Empty),
                UrlImage = "https://s3.amazonaws.com/" + product.ResourceLink,
                IsAuthenticated = isAuthenticated,
                ShowPrice = true,
                InWishList = product.IsWish,
                ServerTime = serverTime,
                InStock = product.InStock,
                ProductType = product.ProductType,
                Discount = product.WithDiscount && product.Discount != null ? new global::TelvoFen.Components.Models.Product.DiscountModel
                {
                    PromotionEndsInLabel = Shared.Services.Localization.LocalizationService.GetString("PromotionEndsInLabel"),
                    EndDate = product.Discount.EndDate,
                    DiscountValueFormatted = product.Discount.RoyaltiesType == "DOLAR" ? "-" + currencySymbol + product.Discount.DiscountValue.ToString("#,##0.##") : "-" + (product.Discount.DiscountValue * 100).ToString("#,##0.##") + "%",
                    PriceDiscountFormatted = currencySymbol + " " + product.DiscountValue.ToString("#,##0.##"),
                    ShowDealExpiryTimer = product.Discount.ShowDealExpiryTimer
                } : null
            };
            return productComponentModel;
        }
    }
}
