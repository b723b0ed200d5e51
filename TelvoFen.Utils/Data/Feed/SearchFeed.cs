/*
 * Searches products for the current business, first stamping the business id and language onto the
 * caller's request. When the network monitor reports online, the search goes through the sync
 * service, either as a GET to the branch-office endpoint or as a POST of the whole request object.
 * Offline, it filters the locally stored catalog by keyword instead. The online path can return
 * null. The offline path returns at most 50 matches, and an empty list when there is nothing to
 * search.
 */
using TelvoFen.Shared.DTO.Requests;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Utils.Data.LocalStorage;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Shared.Services.Sync.Model;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using TelvoFen.Shared.Extensions;
using System.Linq;

namespace TelvoFen.Utils.Data.Feed
{
    public class SearchFeed : ISearchFeed
    {
        #region private Services

        private readonly IBranchOfficeSettings _branchOfficeSettings;
        private LocalStorageCatalog _catalogFeed { get; set; }
        private ISync DataSync { get; set; }
        private IMonitorStatusNetwork _monitorStatusNetwork { get; }
        private IBusinessSettings BusinessSetttings { get; }

        #endregion

        public SearchFeed(ISync dataSync,
        IMonitorStatusNetwork monitorStatusNetwork,
        LocalStorageCatalog catalogFeed, IBranchOfficeSettings branchOfficeSettings,
        IBusinessSettings businessSetttings)
        {
            DataSync = dataSync;
            _monitorStatusNetwork = monitorStatusNetwork;
            _catalogFeed = catalogFeed;
            _branchOfficeSettings = branchOfficeSettings;
            BusinessSetttings = businessSetttings;
        }

        public async Task<List<ProductModel>> FindProductsAsync(FindProductsDTO dto)
        {
            // These assignments change the caller's DTO, so the caller sees the overwritten
            // business id and language after the call.
            dto.BusinessId = BusinessSetttings.BusinessId;
            dto.Lng = BusinessSetttings.Language;

            if (_monitorStatusNetwork.Online)
            {
                DataModel<SearchResultDTO> dataModel = GetSearchData(dto);

                SearchResultDTO result = (await DataSync.Get(dataModel)).Result;
                // A null search result yields null here, not an empty list.
                return result?.Products;
            }

            var keywords = dto.Keywords;
            var products = await _catalogFeed.GetProducts();
            return FindInLocalStorage(keywords, products);
        }

        private DataModel<SearchResultDTO> GetSearchData(FindProductsDTO dto)
        {
            // With the branch-office service active, every filter travels in the URI path. Null
            // keywords become an empty escaped segment. The segment order is business, branch
            // office, subcategories flag, keywords, language, variants, page size, page index,
            // category.
            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
            {
                return new()
                {
                    Uri = $"api/BranchOfficeSearch/{BusinessSetttings.BusinessId}/{_branchOfficeSettings.BranchOffice.BrachOfficeId}/{dto.IncludeSubcategories}/{System.Uri.EscapeDataString(dto.Keywords ?? string.Empty)}/{dto.Lng}/{dto.WithVariants}/{dto.Pagesize}/{dto.Pageindex}/{dto.Category}",
                    RequestType = RequestTypes.GET,
                    SourceType = SourceType.LOCAL_THEN_NET
                };
            }

            // Otherwise the DTO itself is posted as the request body.
            return new()
            {
                Uri = "api/Search/Products",
                RequestType = RequestTypes.POST,
                PostContentParameters = dto,
                SourceType = SourceType.LOCAL_THEN_NET
            };
        }

        private List<ProductModel> FindInLocalStorage(string keywords, List<ProductCatalogModel> products)
        {
            keywords = keywords?.Trim();
            // Example: keywords "  " trim to empty and return an empty list, as does a null or
            // empty product list, without any filtering.
            var hasNoKeyWordsOrProducts = string.IsNullOrEmpty(keywords) || !(products?.Count > 0);
            if (hasNoKeyWordsOrProducts) { return new List<ProductModel>(); }

            // A product matches on a case-insensitive substring of its name, code, brand or
            // description. Null brands and descriptions count as no match. Only the first 50
            // matches, in catalog order, are kept.
            products =
                products
                .Where(product =>
                product.ProductName.Contains(keywords, StringComparison.InvariantCultureIgnoreCase) ||
                product.ProductCode.Contains(keywords, StringComparison.InvariantCultureIgnoreCase) ||
                product.Brand?.Contains(keywords, StringComparison.InvariantCultureIgnoreCase) == true ||
                product.ProductDescription?.Contains(keywords, StringComparison.InvariantCultureIgnoreCase) == true)
                .Take(50).ToList();

            return products.ToProductModel().ToList();
        }
    }
}
