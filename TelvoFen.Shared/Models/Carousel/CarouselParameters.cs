/*
 * Carries the settings a carousel receives: component properties, a parameter string and a
 * carousel type. ProductsParameters carries a single product code.
 */
using TelvoFen.Components.Models.Component;

namespace TelvoFen.Shared.Models.Carousel
{
    public class CarouselParameters
    {
        public PropertyComponentModel Properties { get; set; }
        public string Parameters { get; set; }
        public string CarouselType { get; set; }
    }

    public class ProductsParameters
    {
        public string ProductCode { get; set; }

        public ProductsParameters(string productCode)
        {
            ProductCode = productCode;
        }

        public ProductsParameters()
        {

        }
    }
}
