/*
 * Pairs a category code with the brands listed under it.
 */
using System.Collections.Generic;

namespace TelvoFen.Shared.Models
{
    public class CategoriesBrandsModel
    {
        public string CategorieCode { get; set; }
        public List<string> Brands { get; set; }
    }
}
