/*
 * Read-only display settings for a category card; an implementation left at default(FitImage)
 * reports Auto.
 */
using TelvoFen.Components.Enum;

namespace TelvoFen.Components.ElementProperties
{
    public interface ICategoryCardSettings
    {

        int RoundedImage { get; }
        FitImage FitImage { get; }

        bool ShowCategoryName { get; }
    }
}
