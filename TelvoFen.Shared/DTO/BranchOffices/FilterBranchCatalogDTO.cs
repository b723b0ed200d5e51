/*
 * Filters a branch office's catalog by catalog, category and language, with paging, ordering and
 * flags for brands, categories and discount checks.
 */
namespace TelvoFen.Shared.DTO.BranchOffices;

public class FilterBranchCatalogDTO
{
    public string Catalog { get; set; }
    public string Category { get; set; }
    public string BusinessId { get; set; }
    public string BranchOfficeId { get; set; }
    public string Language { get; set; }
    /// <summary>
    /// PageIndex defaults to 0, while PageSize and Take have no initializer and are also 0 unless
    /// set.
    /// </summary>
    public int PageIndex { get; set; } = 0;
    public int PageSize { get; set; }
    public int Take { get; set; }
    public bool Categorybrands { get; set; } = false;
    public bool IncludeCategorìes { get; set; } = false;
    public string OrderBy { get; set; }
    public bool CheckDiscount { get; set; } = false;
}
