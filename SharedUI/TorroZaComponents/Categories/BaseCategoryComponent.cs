/*
 * Once the page is ready, loads the category tree for the CategoryCode value read through
 * GetProperty. It stores the tree in categoryTreeModels for derived components to render, and
 * refreshes before running the base ready logic.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using SharedUI.Pages;

namespace SharedUI.TorroZaComponents.Categories
{
    public class BaseCategoryComponent : BaseCustomComponentRenderer
    {
        public List<TreeCategoryModel> categoryTreeModels;

        private string CategoryCode => GetProperty(string.Empty, "CategoryCode");

        [Inject] public ICatalogFeed CatalogFeed { get; set; }

        protected override async Task OnReadyPage()
        {
            await GetTreeCategory();
            await base.OnReadyPage();
        }

        private async Task GetTreeCategory()
        {
            categoryTreeModels = await CatalogFeed.GetCategoryTreesAsync(CategoryCode);
            this.Refresh(null);
        }
    }
}
