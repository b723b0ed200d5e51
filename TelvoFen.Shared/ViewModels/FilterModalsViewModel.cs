/*
 * Tracks which one of the price, brand and rating filter modals is open, and gives each its CSS
 * class. Each toggle setter calls HideAll before storing its value, so at most one is open.
 * Setting any toggle to false closes all three. For example, setting ToggleFilterBrand and then
 * ToggleFilterPrice to true leaves ClassFilterBrand empty and ClassFilterPrice equal to
 * "show-category-filter-modal".
 */
namespace TelvoFen.Shared.ViewModels
{
    public class FilterModalsViewModel
    {
        public const string ClassShoowCategoryModal = "show-category-filter-modal";

        private bool toggleFilterPrice = false;

        private bool toggleFilterBrand = false;

        private bool toggleFilterRating = false;

        public string ClassFilterPrice => ToggleFilterPrice ? ClassShoowCategoryModal : string.Empty;

        public string ClassFilterBrand => ToggleFilterBrand ? ClassShoowCategoryModal : string.Empty;

        public string ClassFilterRating => ToggleFilterRating ? ClassShoowCategoryModal : string.Empty;

        public bool ToggleFilterPrice
        {
            get => toggleFilterPrice;
            set
            {
                HideAll();
                toggleFilterPrice = value;
            }
        }

        public bool ToggleFilterBrand
        {
            get => toggleFilterBrand;
            set
            {
                HideAll();
                toggleFilterBrand = value;
            }
        }

        public bool ToggleFilterRating
        {
            get => toggleFilterRating;
            set
            {
                HideAll();
                toggleFilterRating = value;
            }
        }

        public void HideAll()
        {
            toggleFilterPrice = false;
            toggleFilterBrand = false;
            toggleFilterRating = false;
        }
    }
}
