/*
 * Carries product category view state: a sort key, the AscDec flag, brand names and a
 * CatalogModel.
 */
using TelvoFen.Shared.Models;
using System.Collections.Generic;

namespace SharedUI.Models
{
    public class ProductCategoryModel
    {
        public string OrderBy { get; set; }
        public bool AscDec { get; set; }
        public List<string> Brands { get; set; }
        public CatalogModel CatalogModel { get; set; }
    }
}
