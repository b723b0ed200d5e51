/*
 * Maps a category tree node, with SubCategories below and a Parent link, into three view models
 * through implicit operators, deriving each link from CategoryCode and Catalog and each image URL
 * from ImageFileName. The static helpers map lists lazily through those operators, and the tree
 * item conversion recurses into children so one cast converts a whole subtree.
 */
using TelvoFen.Components.Models.Category;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models.Category;
using System.Collections.Generic;

namespace TelvoFen.Shared.Models
{
    public class TreeCategoryModel
    {
        public string CategoryCode { get; set; }
        public string CategoryName { get; set; }
        public string CategorySelected { get; set; }
        public string CategoryDescription { get; set; }
        public string CategoryMetadescription { get; set; }
        public string CategoryMetakeywords { get; set; }
        public string ParentCategory { get; set; }
        public string Catalog { get; set; }
        public string RedirectTo { get; set; }
        public string ImageFileName { get; set; }
        public int ProductsCount { get; set; }
        public int SortOrder { get; set; }
        public List<TreeCategoryModel> SubCategories { get; set; }
        public TreeCategoryModel Parent { get; set; }

        /// <summary>
        /// Deferred: nothing runs until enumeration, and each yield applies the implicit conversion
        /// to that item. A null list throws only when enumeration starts, not at the call.
        /// </summary>
        public static IEnumerable<CategoryTreeItemModel> ConvertTo(List<TreeCategoryModel> category)
        {
            foreach (var item in category)
            {
                yield return item;
            }
        }

        public static IEnumerable<FlatCategoryModel> ConvertToCategory(List<TreeCategoryModel> category)
        {
            foreach (var item in category)
            {
                yield return item;
            }
        }

        public static IEnumerable<global::TelvoFen.Components.Models.Category.CategoriesModel> ConvertToCategoryModel(List<TreeCategoryModel> category)
        {
            foreach (var item in category)
            {
                yield return item;
            }
        }

        /// <summary>
        /// A node with at least one subcategory links to the Categories path, otherwise to the
        /// Category path; null SubCategories counts as none. For CategoryCode "C1" and null
        /// Catalog: with children "/Catalog/Categories/Catalog/C1", without
        /// "/Catalog/Category/Catalog/C1/ALLBRANDS/0/0/0/1", whose second segment is the literal
        /// "Catalog" whatever Catalog holds. UrlImage stays null when ImageFileName is null.
        /// </summary>
        public static implicit operator FlatCategoryModel(TreeCategoryModel category)
        {
            FlatCategoryModel result = new FlatCategoryModel
            {
                CategoryName = category.CategoryName,
                UrlCategory = category.SubCategories?.Count > 0 ? $"/Catalog/Categories/{category.Catalog ?? "Catalog"}/{category.CategoryCode}" : $"/Catalog/Category/Catalog/{category.CategoryCode}/ALLBRANDS/0/0/0/1",
                UrlImage = category.ImageFileName?.GetUrlImage()
            };

            return result;
        }

        /// <summary>
        /// Same URL rules as the flat conversion, and CategoryName falls back to CategoryCode when
        /// empty. Children convert recursively, so tree depth sets recursion depth; Parent is not
        /// followed.
        /// </summary>
        public static implicit operator CategoryTreeItemModel(TreeCategoryModel category)
        {
            CategoryTreeItemModel result = new CategoryTreeItemModel()
            {
                Catalog = category.Catalog ?? "Catalog",
                CategoryCode = category.CategoryCode,
                UrlCategory = category.SubCategories?.Count > 0 ? $"/Catalog/Categories/{category?.Catalog ?? "Catalog"}/{category.CategoryCode}" : $"/Catalog/Category/Catalog/{category.CategoryCode}/ALLBRANDS/0/0/0/1",
                CategoryName = string.IsNullOrEmpty(category.CategoryName) ? category.CategoryCode : category.CategoryName,
                UrlImage = category.ImageFileName?.GetUrlImage(),
            };

            result.SubCategories = BuildSubCategories(category.SubCategories);

            return result;
        }

        /// <summary>
        /// Always builds the Category path, never Categories, and unlike the other two conversions
        /// puts the Catalog property, or "Catalog" if null, in the second segment.
        /// </summary>
        public static implicit operator global::TelvoFen.Components.Models.Category.CategoriesModel(TreeCategoryModel category)
        {
            global::TelvoFen.Components.Models.Category.CategoriesModel result = new global::TelvoFen.Components.Models.Category.CategoriesModel
            {
                UrlImage = category.ImageFileName?.GetUrlImage(),
                CategoryName = string.IsNullOrEmpty(category.CategoryName) ? category.CategoryCode : category.CategoryName,
                UrlCategory = $"/Catalog/Category/{category.Catalog ?? "Catalog"}/{category.CategoryCode}/ALLBRANDS/0/0/0/1"
            };
            return result;
        }

        /// <summary>
        /// Returns an empty list for null or empty input, so result SubCategories is never null;
        /// each child goes through the CategoryTreeItemModel operator, which calls back here.
        /// </summary>
        private static List<CategoryTreeItemModel> BuildSubCategories(List<TreeCategoryModel> subCategories)
        {
            if (subCategories == null || subCategories.Count == 0) return [];

            var result = new List<CategoryTreeItemModel>();

            foreach (var item in subCategories)
            {
                result.Add(item);
            }

            return result;
        }
    }
}
