/*
 * A product search: keywords, category (with its subcategories), brands and paging.
 */
namespace TelvoFen.Shared.DTO.Requests;

public class FindProductsDTO
{
    public string BusinessId { get; set; }
    public string Lng { get; set; }
    public string Keywords { get; set; }
    public string Category { get; set; }
    public List<string> Brands { get; set; }
    public bool IncludeSubcategories { get; set; }
    public bool WithVariants { get; set; }
    public int Pagesize { get; set; }
    public int Pageindex { get; set; }
}
