/*
 * Describes a category tile with a name, image and link, and provides a shared list of twelve
 * placeholder tiles.
 */
using System.Collections.Generic;

namespace TelvoFen.Shared.Models.Category
{
    public class CategoriesModel
    { 
        public string CategoryName { get; set; }
        public string UrlImage { get; set; }
        public string UrlCategory { get; set; }
        public bool Placeholder { get; set; }
        
        private static List<CategoriesModel> GetPlaceholders()
        {
            var list = new List<CategoriesModel>();

            for (var i = 0; i < 12; i++)
            {
                list.Add(PLACEHOLDER);
            }

            return list;
        }

        /// <summary>
        /// Static initialisers run in textual order, so PLACEHOLDER is set before PLACEHOLDERS
        /// calls GetPlaceholders; moved below it, the list would hold twelve nulls. All twelve
        /// entries are this one instance, so changing one changes them all.
        /// </summary>
        public static CategoriesModel PLACEHOLDER = new CategoriesModel
        {
            Placeholder = true
        };

        public static List<CategoriesModel> PLACEHOLDERS = GetPlaceholders();
    }
}
