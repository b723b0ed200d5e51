/*
 * A catalog query: category, brands, price range, rating, ordering and paging, and flags for the
 * tables the API should include in its answer.
 */
namespace TelvoFen.Shared.DTO;

public class FilterCatalogDTO
{
    public string BusinessId { get; set; }
    public string BranchOfficeId { get; set; }
    public string Language { get; set; }
    public string Catalog { get; set; }
    public string CategoryCode { get; set; }
    public string OrderBy { get; set; }
    public List<string> Brands { get; set; }
    public decimal PriceStart { get; set; }
    public decimal PriceEnd { get; set; }
    public decimal Rating { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
    public bool GetProductsSold { get; set; }
    public bool IncludeAllCategories { get; set; }
    public bool IncludeAllVariantsNameValue { get; set; }
    public bool IncludeCombos { get; set; }
    public bool IncludeCommentTable { get; set; }
    public bool IncludeImageTable { get; set; }
    public bool IncludeMostViewProducts { get; set; }
    public bool IncludeSubCategories { get; set; }
    public bool IncludeTableCategoryDetails { get; set; }
    public bool IncludeVariantTable { get; set; }
    public bool IncludeVariants { get; set; }
    public bool OnlyCategoryBrands { get; set; }
    public bool SkipBrands { get; set; }
    public string MostViewedProductsIn { get; set; }
    public int MostViewedProductsTake { get; set; }

    /// <summary>
    /// The query for the whole catalog that is kept in local storage: every product of every
    /// category, with its images, variants, combos and category details, in the default order.
    /// </summary>
    public static FilterCatalogDTO GetDefaultFilter(string businessId, string language, string branchOfficeId)
    {
        return new FilterCatalogDTO
        {
            BusinessId = businessId,
            Language = language,
            BranchOfficeId = branchOfficeId,
            OrderBy = "DEFAULT",
            Brands = new List<string>(),
            IncludeAllCategories = true,
            IncludeSubCategories = true,
            IncludeImageTable = true,
            IncludeVariants = true,
            IncludeCombos = true,
            IncludeTableCategoryDetails = true,
            GetProductsSold = true,
            IncludeMostViewProducts = true
        };
    }
}
