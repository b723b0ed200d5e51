/*
 * Lives in the Enums namespace, not Enum; Undefined is 0 and therefore the default.
 */
namespace TelvoFen.Components.Enums
{
    public enum ComponentNames
    {
        Undefined,
        ProductsCarousel,
        Carousel,
    }
}
