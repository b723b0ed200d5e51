/*
 * Describes a page of a business site: its URL, SEO text, home flag, access rules and top-level
 * components, which ComponentsModel.Map can convert into a view tree.
 */
namespace TelvoFen.Shared.Models
{
    public class PageModel
    {
        public string Id { get; set; }

        public string BusinessId { get; set; }
        public string Name { get; set; }
        public string RequiredRoles { get; set; }
        public bool RequiresAuthorization { get; set; }
        public bool IsHome { get; set; }
        public string Description { get; set; }
        public string Keywords { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }

        public List<ComponentsModel> Components { get; set; }
    }
}
