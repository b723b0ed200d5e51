/*
 * Holds a site's social network links, Facebook chat and pixel settings, and app ids and secrets
 * for Facebook and Google. ToList turns the filled-in profile links into SocialMedia entries, each
 * pairing an icon CSS class with the link URL, so callers render only networks that have a value.
 * Facebook is the only network with an extra switch. Tripadvisor is the only one styled with a
 * fixed Font Awesome class instead of the ph- pattern.
 */
using TelvoFen.Components.Extensions;
using TelvoFen.Components.Models.Footer;
using System.Collections.Generic;

namespace TelvoFen.Shared.Models
{
    public class SocialMediaModel
    {
        public string Facebook { get; set; }
        public string Whatsapp { get; set; }
        public string Twitter { get; set; }
        public string Instagram { get; set; }
        public string Youtube { get; set; }
        public string Tripadvisor { get; set; }
        public string Booking { get; set; }
        public bool EnableFacebookChat { get; set; }
        public bool HideFacebookIcon { get; set; }
        public string FacebookPixel { get; set; }
        public string Linkedin { get; set; }
        public string FacebookAppId { get; set; }
        public string FacebookAppSecret { get; set; }
        public string Pinterest { get; set; }
        public string TikTok { get; set; }
        public Facebook FacebookChat { get; set; }
        public string GoogleClientId { get; set; }
        public string GoogleClientSecret { get; set; }


        /// <summary>
        /// Builds the list in a fixed order: Facebook, Whatsapp, Twitter, Instagram, Youtube,
        /// Tripadvisor, Linkedin, Pinterest, TikTok. A null or empty link skips its network, so
        /// with no links the result is an empty list, never null. Booking, the pixel and the chat
        /// settings play no part here.
        /// </summary>
        public List<SocialMedia> ToList()
        {
            var socialMediaList = new List<SocialMedia>();
            // Appended to every ph- class. nameof yields the enum member name as a compile-time
            // string, so for Instagram the class is "ph-" + "InstagramLogo".ToCssVariableName() +
            // "-fill".
            var cssDefaultSuffix = "-fill";

            // The icon is left out when HideFacebookIcon is set, even if a page URL exists.
            if (!string.IsNullOrEmpty(this.Facebook) && !HideFacebookIcon)
                socialMediaList.Add(new SocialMedia(
                    cssClass: $"ph-{nameof(global::TelvoFen.Components.Enums.PhosphorIconNames.FacebookLogo).ToCssVariableName()}{cssDefaultSuffix}",
                    url: this.Facebook));

            if (!string.IsNullOrEmpty(this.Whatsapp))
                socialMediaList.Add(new SocialMedia(
                    cssClass: $"ph-{nameof(global::TelvoFen.Components.Enums.PhosphorIconNames.WhatsappLogo).ToCssVariableName()}{cssDefaultSuffix}",
                    url: this.Whatsapp));

            if (!string.IsNullOrEmpty(this.Twitter))
                socialMediaList.Add(new SocialMedia(
                    cssClass: $"ph-{nameof(global::TelvoFen.Components.Enums.PhosphorIconNames.TwitterLogo).ToCssVariableName()}{cssDefaultSuffix}",
                    url: this.Twitter));

            if (!string.IsNullOrEmpty(this.Instagram))
                socialMediaList.Add(new SocialMedia(
                    cssClass: $"ph-{nameof(global::TelvoFen.Components.Enums.PhosphorIconNames.InstagramLogo).ToCssVariableName()}{cssDefaultSuffix}",
                    url: this.Instagram));

            if (!string.IsNullOrEmpty(this.Youtube))
                socialMediaList.Add(new SocialMedia(
                    cssClass: $"ph-{nameof(global::TelvoFen.Components.Enums.PhosphorIconNames.YoutubeLogo).ToCssVariableName()}{cssDefaultSuffix}",
                    url: this.Youtube));

            // Uses a fixed Font Awesome class instead of a ph- name, so showing it needs that icon
            // font.
            if (!string.IsNullOrEmpty(this.Tripadvisor))
                socialMediaList.Add(new SocialMedia(
                    cssClass: $"fa fa-tripadvisor",
                    url: this.Tripadvisor));

            if (!string.IsNullOrEmpty(this.Linkedin))
                socialMediaList.Add(new SocialMedia(
                    cssClass: $"ph-{nameof(global::TelvoFen.Components.Enums.PhosphorIconNames.LinkedinLogo).ToCssVariableName()}{cssDefaultSuffix}",
                    url: this.Linkedin));

            if (!string.IsNullOrEmpty(this.Pinterest))
                socialMediaList.Add(new SocialMedia(
                    cssClass: $"ph-{nameof(global::TelvoFen.Components.Enums.PhosphorIconNames.PinterestLogo).ToCssVariableName()}{cssDefaultSuffix}",
                    url: this.Pinterest));

            if (!string.IsNullOrEmpty(this.TikTok))
                socialMediaList.Add(new SocialMedia(
                    cssClass: $"ph-{nameof(global::TelvoFen.Components.Enums.PhosphorIconNames.TiktokLogo).ToCssVariableName()}{cssDefaultSuffix}",
                    url: this.TikTok));

            return socialMediaList;
        }

    }

    /// <summary>
    /// Settings for the Facebook chat: page id, theme color, logged-in and logged-out greetings,
    /// and greeting dialog display and delay, all kept as strings.
    /// </summary>
    public class Facebook
    {
        public string FacebookPageId { get; set; }
        public string ThemeColor { get; set; }
        public string LoggedInGreeting { get; set; }
        public string LoggedOutGreeting { get; set; }
        public string GreetingDialogDisplay { get; set; }
        public string GreetingDialogDelay { get; set; }
    }
}
