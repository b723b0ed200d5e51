/*
 * Caches products in local storage. Single products go under "Product-" plus their code, and three
 * carousel lists go under fixed keys. Category carousels go under category names, which are
 * tracked by an "AllCategoriesCarousel" index. GetDetailAsync combines the cached product with the
 * matching catalog entry and keeps the newer one.
 */
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Utils;
using TelvoFen.Shared.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelvoFen.Utils.Data.LocalStorage
{
    public class LocalStorageProduct
    {
        public ILocalStorageService _localStorageService { get; set; }
        public LocalStorageCatalog _localStorageCatalog { get; }
        public LocalStorageProduct(ILocalStorageService localStorageService,
            LocalStorageCatalog localStorageCatalog)
        {
            _localStorageService = localStorageService;
            _localStorageCatalog = localStorageCatalog;
        }

        public async Task<ProductModel> GetDetailAsync(string productCode)
        {
            ProductModel storageProduct = await _localStorageService.GetItemAsync<ProductModel>($"Product-{productCode}");
            // The null-conditional steps leave catalogProduct null when the catalog list is
            // missing or holds no product with this code.
            ProductModel catalogProduct = (await _localStorageCatalog.GetProducts())?.Find(p => p.ProductCode == productCode)?.ToProductModel();

            ProductModel recentProduct = GetRecentProduct(storageProduct, catalogProduct);

            return recentProduct;
        }
        public ProductModel GetRecentProduct(ProductModel storageProduct, ProductModel catalogProduct)
        {
            ProductModel result = null;

            // Because && binds tighter than ||, this branch runs when exactly one side is non-null
            // and returns that side; when both are null, both branches are skipped and the result
            // is null.
            if (storageProduct == null && catalogProduct != null || catalogProduct == null && storageProduct != null)
            {
                result = catalogProduct ?? storageProduct;
            }

            else if (catalogProduct != null && storageProduct != null)
            {
                // With both present, the later SaveInLocalStorageDate wins; on equal dates the
                // stored product is kept, since only a strictly later catalog date picks the
                // catalog copy.
                result = catalogProduct.SaveInLocalStorageDate > storageProduct.SaveInLocalStorageDate
                        ? catalogProduct : storageProduct;
            }

            return result;
        }
        public async Task RemoveProduct(string productCode)
        {
            var existingProduct = await _localStorageService.GetItemAsync<ProductModel>($"Product-{productCode}");

            if (existingProduct != null)
            {
                _localStorageService.RemoveItemAsync($"Product-{productCode}");
            }
        }
        internal async Task<CarouselProductModel> GetCarouselProducts()
        {
            // The three fixed keys are read concurrently, and their results come back as a tuple
            // in argument order.
            var (productsNew, productsFeatured, productsMostViewed) =
            await TaskExecutor.WhenAll(
                _localStorageService.GetItemAsync<List<ProductModel>>("ProductsNew"),
                _localStorageService.GetItemAsync<List<ProductModel>>("ProductsFeatured"),
                _localStorageService.GetItemAsync<List<ProductModel>>("ProductsMostViewed")
            );

            var carouselData = new CarouselProductModel
            {
                New = productsNew,
                Featured = productsFeatured,
                Mostviewed = productsMostViewed
            };
            return carouselData;
        }

        internal async Task SaveCarouselProducts(CarouselProductModel data)
        {
            await Task.WhenAll(
                _localStorageService.SetItem("ProductsNew", data.New),
                _localStorageService.SetItem("ProductsFeatured", data.Featured),
                _localStorageService.SetItem("ProductsMostViewed", data.Mostviewed)
            );
        }
        internal async Task<Dictionary<string, List<ProductModel>>> GetCategoriesCarousel(string categories)
        {
            // Each "|"-separated segment is upper-cased and cut at its first ":", so
            // "new:4|Sale:2|NEW" gives the keys NEW, SALE, NEW; a segment without ":" is used
            // whole.
            List<string> keys = categories.ToUpper().Split('|').Select(c => c.Split(':').FirstOrDefault()).ToList();
            Dictionary<string, List<ProductModel>> result = new();

            foreach (string _key in keys)
            {
                // A repeated key is fetched only once, and keys whose stored list is null or empty
                // are left out.
                if (!result.ContainsKey(_key))
                {
                    var productsCategoriesCarousel = await _localStorageService.GetItemAsync<List<ProductModel>>(_key, false, true);
                    if (productsCategoriesCarousel?.Count > 0)
                    {
                        result.Add(_key, productsCategoriesCarousel);
                    }

                }
            }

            // Null rather than an empty dictionary tells the caller that no category carousel was
            // found.
            return result.Count == 0 ? null : result;
        }
        internal async Task SaveCategoriesCarousel(string key, Dictionary<string, List<ProductModel>> carousels, bool protect, bool compressData)
        {
            List<string> categoriesList = await _localStorageService.GetItemAsync<List<string>>("AllCategoriesCarousel") ?? new List<string>();

            // Entries with null or empty lists are dropped before anything is written, so they
            // reach neither the index nor storage.
            carousels = (carousels ?? new()).Where(c => c.Value?.Count > 0).ToDictionary(c => c.Key, c => c.Value);
            // Only names not already in the index are appended. Names are stored as given, while
            // GetCategoriesCarousel looks up upper-case names.
            categoriesList.AddRange(carousels.Keys.Except(categoriesList).ToList());

            await _localStorageService.SetItem("AllCategoriesCarousel", categoriesList);
            foreach (var carousel in carousels)
            {
                await _localStorageService.SetItem(carousel.Key, carousel.Value, false, true);
            }
        }
    }
}
