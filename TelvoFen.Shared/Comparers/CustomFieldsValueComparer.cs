/*
 * Treats two product custom-field variants as equal when their CustomValue values are equal, and
 * hashes on the same value so sets and Distinct agree. A null argument or a null CustomValue
 * throws.
 */
using TelvoFen.Shared.Models;


namespace TelvoFen.Shared.Comparers;

public class CustomFieldsValueComparer : IEqualityComparer<ProductCustomFieldsVariantModel>
{
    public bool Equals(ProductCustomFieldsVariantModel x, ProductCustomFieldsVariantModel y)
    {
        return x.CustomValue.Equals(y.CustomValue);
    }

    public int GetHashCode(ProductCustomFieldsVariantModel obj)
    {
        return obj.CustomValue.GetHashCode();
    }
}
