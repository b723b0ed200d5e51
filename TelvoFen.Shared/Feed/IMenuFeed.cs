/*
 * Declares reading lists of menu items, either by menu id or by menu name.
 */
using TelvoFen.Shared.Models.Menu;

namespace TelvoFen.Shared.Feed
{
    public interface IMenuFeed
    {
        Task<List<MenuModel>> GetMenuById(string menuId);
        Task<List<MenuModel>> GetMenuByName(string menuName);
    }
}
