/*
 * Copies a flat category record into a tree node and attaches a caller-supplied list as its
 * children, so a hierarchy can be built one level at a time.
 */
using System.Collections.Generic;
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Extensions
{
    public static class Category
    {
        /// <summary>
        /// SubCategories receives the given list object itself, so later changes to that list show
        /// up in the node; a null list gives a node with null SubCategories.
        /// </summary>
        public static TreeCategoryModel ToTreeCategory(this CategoriesModel category, List<TreeCategoryModel> categories)
        {
            return new TreeCategoryModel
            {
                Catalog = category.Catalog,
                CategoryCode = category.CategoryCode,
                CategoryDescription = category.CategoryDescription,
                CategoryMetadescription = category.CategoryMetadescription,
                CategoryMetakeywords = category.CategoryMetakeywords,
                CategoryName = category.CategoryName,
                ImageFileName = category.ImageFileName,
                ParentCategory = category.ParentCategory,
                ProductsCount = category.ProductsCount,
                RedirectTo = category.RedirectTo,
                SortOrder = category.SortOrder,
                SubCategories = categories
            };
        }
    }
}
