/*
 * Three visibility flags for categories, brands and product deals, plus two constant CSS class
 * names for shown and collapsible items.
 */
using TelvoFen.Shared.Services;

namespace TelvoFen.Shared.ViewModels
{
    public class PrevSearchViewModel : IPrevSearchViewModel
    {
        public const string ShowItemClass = "prevsearch-show-items";
        public const string CollapsibleItemClass = "collapsible-show-items";

        public bool ShowCategories { get; set; }

        public bool ShowBrands { get; set; }

        public bool ShowProductDeals { get; set; }
    }
}
