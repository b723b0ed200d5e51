/*
 * Describes one blog post category for a business and language, with its name, image, a date, a
 * sort order and a deleted flag.
 */
using System;

namespace TelvoFen.Shared.Models.BlogPost
{
    public class CategoryPostModel
    {
        public string PostCategoriesId { get; set; }
        public string BusinessId { get; set; }
        public string PostCategoriesCategoryName { get; set; }
        public DateTime PostCategoriesDate { get; set; }
        public string PostCategoriesImageName { get; set; }
        public bool PostCategoriesDeleted { get; set; }
        public int PostCategoriesOrder { get; set; }
        public string LanguageId { get; set; }
    }
}
