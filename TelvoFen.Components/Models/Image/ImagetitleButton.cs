/*
 * Holds a button's title, link and target as settable strings, all null by default.
 */
using TelvoFen.Components.Enum;

namespace TelvoFen.Components.Models.Image;
public class ImagetitleButton
{
    public string ButtonTitle { get; set; }
    public string ButtonHref { get; set; }
    public string ButtonTarget { get; set; }
}
