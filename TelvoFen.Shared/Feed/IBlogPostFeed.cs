/*
 * Declares reads of blog categories and of the posts in one category.
 */
using TelvoFen.Shared.Models.BlogPost;
using TelvoFen.Shared.Models.Page;

namespace TelvoFen.Shared.Feed;

public interface IBlogPostFeed
{
    Task<List<CategoryPostModel>> GetCategoryPost();
    Task<List<PageModel>> GetPosts(string categoryId);
}
