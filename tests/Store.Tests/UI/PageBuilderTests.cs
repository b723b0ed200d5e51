/*
 * Renders PageBuilder over the shared StoreAppFixture using component models built by Cms. For
 * each CMS type, the payload it receives on the messaging center is compared with the same data
 * read straight from the feeds. Listen subscribes before rendering because replay of earlier
 * messages is turned off. RenderPage starts the app, then renders with RequestDataImmediately so
 * requests go out at render. Wait bounds each expectation to 20 seconds. Messages are keyed by a
 * fixed name such as the carousel type, by the component's Id, or by a product code.
 */
using System.Text.Json;
using SharedUI.Shared.Builders;
using Store.Tests.App;
using TelvoFen.Components.Models.Component;
using TelvoFen.Components.Models.Menu;
using TelvoFen.Components.Utils;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.ViewModels;
using CategoryItemModel = TelvoFen.Components.Models.Category.CategoriesModel;
using CategoryTreeItemModel = TelvoFen.Components.Models.Category.CategoryTreeItemModel;
using ProductItemModel = TelvoFen.Components.Models.Product.ProductModel;

namespace Store.Tests.UI;

/// <summary>The page builder hands each CMS component type the data of the feed that fills it, under the message the component listens to.</summary>
public class PageBuilderTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    /// <summary>
    /// Turns a short name such as Carousel.CarouselProductComponent into the full type name the
    /// renderer resolves.
    /// </summary>
    private const string Views = "TelvoFen.Components.PartialViews.";

    public PageBuilderTests(StoreAppFixture api) : base(api) { }

    [Theory]
    [InlineData("New")]
    [InlineData("Featured")]
    [InlineData("MostViewed")]
    public async Task A_product_carousel_gets_the_carousel_feed_list_of_its_type(string carouselType)
    {
        var received = await Receive<List<ProductItemModel>>(carouselType,
            Cms("Carousel.CarouselProductComponent", ("CarouselType", carouselType), ("ChildCount", 4)));

        // The ":4" matches the component's ChildCount. The result holds one list per carousel
        // type, and the switch picks the one for this type, with MostViewed falling to Mostviewed.
        var carousels = await Get<IProductsFeed>().GetCarouselProductsAsync(carouselType + ":4");
        var expected = carouselType switch { "New" => carousels.New, "Featured" => carousels.Featured, _ => carousels.Mostviewed };
        // Guards against a pass where both sides are empty.
        Assert.NotEmpty(expected);
        Assert.Equal(expected.Select(p => p.ProductCode), received.Select(p => p.ProductCode));
    }

    [Fact]
    public async Task A_discounts_carousel_gets_the_products_on_offer()
    {
        var received = await Receive<List<ProductItemModel>>("Discounts",
            Cms("Carousel.CarouselProductComponent", ("CarouselType", "Discounts"), ("ChildCount", 4)));

        var expected = await Get<IProductsFeed>().GetDiscountProductsAsync(4, "DEFAULT", true);
        Assert.NotEmpty(expected);
        Assert.Equal(expected.Select(p => p.ProductCode), received.Select(p => p.ProductCode));
    }

    [Fact]
    public async Task The_deal_of_the_day_gets_the_best_discount()
    {
        var received = await Receive<ProductItemModel>("DealOfTheDay", Cms("DealOfTheDay.DealOfTheDayComponent"));

        var best = await Get<IProductsFeed>().GetDiscountProductsAsync(1, "BESTDISCOUNT", false);
        Assert.Equal(best.Single().ProductCode, received.ProductCode);
    }

    [Fact]
    public async Task Selected_products_and_a_product_card_get_the_products_they_name()
    {
        // ProductCodes joins codes with a pipe. The carousel's list arrives under its component
        // Id, and the card's product arrives under its ProductCode.
        var carousel = Cms("Carousel.CarouselProductComponent", ("CarouselType", "SelectedProducts"), ("ProductCodes", "P004|P009"));
        var card = Cms("Product.ProductCardComponent", ("ProductCode", "P008"));
        var selected = Listen<List<ProductItemModel>>(carousel.Id);
        var single = Listen<ProductItemModel>("P008");

        await RenderPage(carousel, card);

        // Sorting makes the check independent of the order in which the two products arrive.
        Assert.Equal(new[] { "P004", "P009" }, (await Wait(selected)).Select(p => p.ProductCode).Order());
        Assert.Equal("P008", (await Wait(single)).ProductCode);
    }

    [Fact]
    public async Task A_most_sellers_carousel_gets_the_best_sellers_of_its_category()
    {
        var component = Cms("Carousel.CarouselMostSellerProductComponent", ("CategoryCode", "CAFE"), ("ChildCount", 3));
        var received = await Receive<List<ProductItemModel>>(component.Id, component);

        var expected = await Get<IProductsFeed>().GetMostSellerProducts(3, "CAFE");
        Assert.NotEmpty(expected);
        Assert.Equal(expected.Select(p => p.ProductCode), received.Select(p => p.ProductCode));
    }

    [Fact]
    public async Task A_category_tree_gets_the_catalog_tree_and_a_categories_list_all_categories()
    {
        // The tree's list arrives under its component Id, while the categories component's list
        // comes under the fixed message "Categories".
        var tree = Cms("Categories.CategoryTreeComponent", ("CategoryCode", "Catalog"), ("IncludeSubCategories", true));
        var receivedTree = Listen<List<CategoryTreeItemModel>>(tree.Id);
        var receivedList = Listen<List<CategoryItemModel>>("Categories");

        await RenderPage(tree, Cms("Categories.CategoriesComponent"));

        var treeItems = await Wait(receivedTree);
        var catalog = Get<ICatalogFeed>();
        var expectedTree = await catalog.GetTreeCategory("Catalog");
        Assert.NotEmpty(expectedTree);
        Assert.Equal(expectedTree.Select(c => c.CategoryCode), treeItems.Select(c => c.CategoryCode));
        // IncludeSubCategories is true, so at least one node must carry subcategories.
        Assert.Contains(treeItems, c => c.SubCategories.Any());
        var expectedList = await catalog.GetApiAllCategoryAsync();
        Assert.Equal(expectedList.Select(c => c.CategoryName), (await Wait(receivedList)).Select(c => c.CategoryName));
    }

    [Fact]
    public async Task A_menu_gets_the_menu_it_names()
    {
        var received = await Receive<List<MenuItems>>("FooterMenu", Cms("Menu.MenuComponent", ("MenuName", "FooterMenu")));

        var expected = await Get<IMenuFeed>().GetMenuByName("FooterMenu");
        Assert.NotEmpty(expected);
        // Feed items expose Title while the component's items expose ItemName, and they are
        // compared position by position.
        Assert.Equal(expected.Select(m => m.Title), received.Select(m => m.ItemName));
    }

    [Fact]
    public async Task The_header_and_the_footer_get_the_business_from_their_services()
    {
        var page = await RenderPage(
            Cms("Header.HeaderComponent", ("WebMenuName", "MainMenu")),
            Cms("Footer.FooterComponent"));

        var business = Get<IBusinessSettings>().BusinessName;
        // BusinessName is filled in after rendering, so the check is retried for up to 20 seconds
        // until every component on the page carries the settings' business name.
        page.WaitForAssertion(() => Assert.All(page.Instance.PropertyComponents,
            c => Assert.Equal(business, ((PropertyComponentModel)c).GetValueAs<string>("BusinessName"))), TimeSpan.FromSeconds(20));
    }

    /// <summary>
    /// Each property value is stored as JSON text along with the value's CLR full type name. For
    /// example, ("ChildCount", 4) becomes 4 and System.Int32, and ("IncludeSubCategories", true)
    /// becomes true and System.Boolean. Six hex characters of a new Guid give each component of the
    /// same type its own Id.
    /// </summary>
    private static ComponentsModel Cms(string type, params (string Name, object Value)[] properties) => new()
    {
        Id = "test-" + type.Split('.').Last() + "-" + Guid.NewGuid().ToString("N")[..6],
        Type = Views + type,
        IsVisible = true,
        Properties = properties.Select(p => new ComponentPropertyModel
        {
            PropertyName = p.Name,
            Value = JsonSerializer.Serialize(p.Value),
            ValueType = p.Value.GetType().FullName,
        }).ToList(),
        Children = new(),
    };

    private TaskCompletionSource<T> Listen<T>(string message)
    {
        // RunContinuationsAsynchronously keeps the awaiting test from continuing inline on the
        // messaging callback's thread.
        var received = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        // The final false turns off replay, so only a message sent after subscribing completes the
        // task. TrySetResult lets later messages under the same name pass without throwing.
        Get<IMessagingCenter>().Subscribe<T>(this, message, (_, value) => received.TrySetResult(value), false);
        return received;
    }

    /// <summary>
    /// WaitAsync throws a TimeoutException after 20 seconds, so a message that never comes fails
    /// the test instead of hanging it.
    /// </summary>
    private static Task<T> Wait<T>(TaskCompletionSource<T> received) => received.Task.WaitAsync(TimeSpan.FromSeconds(20));

    private async Task<IRenderedComponent<PageBuilder>> RenderPage(params ComponentsModel[] components)
    {
        // The app is started before the page renders, so the page's data requests reach running
        // services.
        await StartAsync();
        return RenderWithCascades<PageBuilder>(p => p
            .Add(c => c.Components, components.ToList())
            .Add(c => c.RequestDataImmediately, true));
    }

    private async Task<T> Receive<T>(string message, ComponentsModel component)
    {
        var received = Listen<T>(message);
        await RenderPage(component);
        return await Wait(received);
    }
}
