/*
 * Lists product kinds; Product and Combo are aliases that share the values of PRODUCT (0) and
 * COMBO (1).
 */
namespace TelvoFen.Shared.Enums;

public enum ProductType
{
    PRODUCT,
    COMBO,
    GTPRODUCTS,
    GTCOMBOPRODUCTS,
    Product = PRODUCT,
    Combo = COMBO
}
