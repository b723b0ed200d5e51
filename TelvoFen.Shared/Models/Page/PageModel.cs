/*
 * A post (page) of a blog category.
 */
namespace TelvoFen.Shared.Models.Page
{
    public class PageModel
    {
    }
}
