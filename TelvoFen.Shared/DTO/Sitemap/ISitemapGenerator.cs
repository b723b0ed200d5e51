/*
 * Declares a contract that turns a sequence of sitemap entries into an XML document.
 */
using System.Xml.Linq;

namespace TelvoFen.Shared.DTO.Sitemap;

public interface ISitemapGenerator
{
    XDocument GenerateSiteMap(IEnumerable<ISitemapItem> items);
}
