using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Feed;

/// <summary>
///   Manages all processes related to template pages.
/// </summary>
public interface IPagesFeed
{
    /// <summary>
    /// Async flow to catch the data
    /// </summary>
    /// <returns>List<TemplatesModel></returns>
    Task<List<TemplatesModel>> GetAllPageFromLocalStorage();

    /// <summary>
    /// Gets all templates from list
    /// </summary>
    /// <returns></returns>
    Task<bool> GetAllPagesFromService();

    /// <summary>
    /// Gets the name of the by by.
    /// </summary>
    /// <param name="pageName">Name of the page.</param>
    /// <returns>PageModel</returns>
    Task<PageModel> GetByByName(string pageName = "");

    /// <summary>
    /// Gets the footer.
    /// </summary>
    /// <returns></returns>
    Task<ComponentsModel> GetFooter();

    /// <summary>
    /// Returns the head component data from the head database collection.
    /// </summary>
    /// <returns>PageModel</returns>
    Task<PageModel> GetHeadByUrl();

    /// <summary>
    /// Returns the header data from the header database collection.
    /// </summary>
    /// <returns>ComponentsModel</returns>
    Task<ComponentsModel> GetHeader();

    /// <summary>
    /// Gets the home page.
    /// </summary>
    /// <returns></returns>
    Task<PageModel> GetHomePage();

    /// <summary>
    /// Gets the page.
    /// </summary>
    /// <param name="pageId">The page identifier.</param>
    /// <param name="categoryId">The category identifier.</param>
    /// <returns>PageModel</returns>
    Task<Models.Page.PageModel> GetPage(string pageId, string categoryId);

    /// <summary>
    /// Gets the page.
    /// </summary>
    /// <param name="pageName">Name of the page.</param>
    /// <returns>PageModel</returns>
    Task<PageModel> GetPageByName(string pageName);

    /// <summary>
    /// Gets the page by URL.
    /// </summary>
    /// <returns>PageModel</returns>
    Task<PageModel> GetPageByUrl();

    /// <summary>
    /// Gets the theme color.
    /// </summary>
    /// <returns></returns>
    Task<string> GetThemeColor();

    /// <summary>
    /// Gets the theme color.
    /// </summary>
    /// <param name="colorName">Name of the color.</param>
    /// <returns></returns>
    Task<string> GetThemeColor(string colorName);

    /// <summary>
    /// Sets the pages.
    /// </summary>
    /// <param name="pages">The pages.</param>
    void SetPages(List<TemplatesModel> pages);
}
