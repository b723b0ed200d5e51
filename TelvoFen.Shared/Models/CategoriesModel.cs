/*
 * Describes a catalog category: names, SEO text, parent link, image, counts, sort order and
 * whether it has subcategories.
 */
using System;

namespace TelvoFen.Shared.Models
{
    public class CategoriesModel
    {
        public string CategoryCode { get; set; }
        public string CategoryName { get; set; }
        public string CategoryDescription { get; set; }
        public string CategoryMetadescription { get; set; }
        public string CategoryMetakeywords { get; set; }
        public string ParentCategory { get; set; }
        public string Catalog { get; set; }
        public string RedirectTo { get; set; }
        public string ImageFileName { get; set; }
        public int ProductsCount { get; set; }
        public int SortOrder { get; set; }
        public string DetailType { get; set; }
        public int TotalPages { get; set; }
        public bool HasSubcategories { get; set; }
        /// <summary>
        /// Returns a new GUID string on every read, so two reads never match; ordering a list by
        /// this key gives a different shuffle each time.
        /// </summary>
        public string RandomSort { get => Guid.NewGuid().ToString(); }
    }
}
