using System.Collections.Generic;

namespace TelvoFen.Shared.Models
{
    public class TemplatesModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public string ThemeId { get; set; }

        /// <summary>
        /// List of the platforms where the template must be rendered
        /// </summary>
        public List<string> TemplatePlatforms { get; set; }
        public List<PageModel> Pages { get; set; }
        public ComponentsModel FooterComponent { get; set; }
        public ComponentsModel HeaderComponent { get; set; }
    }
}
