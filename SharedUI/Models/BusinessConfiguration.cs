/*
 * Holds a business's settings as plain properties behind IBusinessConfiguration: identifier, name,
 * site URL, platform, social media entries and service names, with no behaviour.
 */
using TelvoFen.Components.Enum;
using TelvoFen.Components.Models.Footer;
using TelvoFen.Components.ViewModels;
using System.Collections.Generic;

namespace SharedUI.Models
{
    public class BusinessConfiguration : IBusinessConfiguration
    {
        public string BusinessId { get; set; }
        public string BusinessName { get; set; }
        public string SiteUrl { get; set; }
        public Platforms Platform { get; set; }
        public List<SocialMedia> SocialMedia { get; set; }
        public List<string> Services { get; set; }
    }
}
