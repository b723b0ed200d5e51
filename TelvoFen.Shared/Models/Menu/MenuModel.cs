/*
 * One entry of a menu built in the CMS: its title, link or category, and place.
 */
namespace TelvoFen.Shared.Models.Menu
{
    public class MenuModel
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public string CategoryId { get; set; }
        public int? SortOrder { get; set; }
    }
}
