namespace TelvoFen.Shared.Enums;

public enum ProductType
{
    PRODUCT,
    COMBO,
    GTPRODUCTS,
    GTCOMBOPRODUCTS
}
