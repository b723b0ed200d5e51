/*
 * Declares a settable contract for business settings: identifier, name, site URL, platform, social
 * media entries and service names.
 */
using TelvoFen.Components.Enum;
using TelvoFen.Components.Models.Footer;

namespace TelvoFen.Components.ViewModels
{
    public interface IBusinessConfiguration
    {
        string BusinessId { get; set; }
        string BusinessName { get; set; }
        string SiteUrl { get; set; }
        Platforms Platform { get; set; }

        /// <summary>
        /// Both lists have setters, so callers may replace them whole.
        /// </summary>
        List<SocialMedia> SocialMedia { get; set; }

        List<string> Services { get; set; }
    }
}
