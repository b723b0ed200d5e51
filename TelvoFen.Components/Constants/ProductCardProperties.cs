/*
 * Holds only the ProductCode key, whose value equals its field name.
 */
namespace TelvoFen.Components.Constants
{
    public class ProductCardProperties
    {

        public const string ProductCode = "ProductCode";


    }
}
