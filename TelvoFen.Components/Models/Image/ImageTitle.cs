/*
 * Wraps an optional ImagetitleButton, reached through ImageButton, for an image title.
 */
using TelvoFen.Components.Enum;

namespace TelvoFen.Components.Models.Image;

public class ImageTitle
{
    private HorizontalAligns horizontalAlign;
    private VerticalAligns verticalAlign;

    public ImagetitleButton ImageButton { get; set; }
}
