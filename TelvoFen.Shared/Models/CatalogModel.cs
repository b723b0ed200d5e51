/*
 * Carries one page of catalog results: categories, brands, product lists, variant filters,
 * category detail rows, SEO meta text and paging totals.
 */
using System;
using System.Collections.Generic;

namespace TelvoFen.Shared.Models
{
    public class CatalogModel:ICloneable
    {
        /// <summary>
        /// Six of the lists start empty; MostSellers and SoldProducts are not set here and stay
        /// null until assigned.
        /// </summary>
        public CatalogModel()
        {
            Categories = new List<CategoriesModel>();
            MostViews = new List<ProductCatalogModel>();
            Products = new List<ProductCatalogModel>();
            VariantFilters = new List<VariantFiltersModel>();
            CategoryDetails = new List<CategoriesDetailModel>();
            Brands = new List<string>();
        }

        public List<CategoriesModel> Categories { get; set; }
        public List<string> Brands { get; set; }
        public List<ProductCatalogModel> MostViews { set; get; }
		public List<ProductCatalogModel> MostSellers { set; get; }
		public List<ProductCatalogModel> Products{ get; set; }
        public List<VariantFiltersModel> VariantFilters { get; set; }
        public List<CategoriesDetailModel> CategoryDetails { get; set; }
        public List<ProductsSoldModel> SoldProducts { get; set; }
        public string metaDescription { get; set; }
        public string metaKeywords { get; set; }
        public string SelectedCategory { get; set; }
        public int TotalPages { get; set; }
		public int TotalRecords { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: the clone shares the same list instances as the
        /// original, so adding to a list on one shows on the other, while scalars such as
        /// TotalPages are copied independently.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
	}
}
