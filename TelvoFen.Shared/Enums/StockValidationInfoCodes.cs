/*
 * Lists stock validation outcome codes, with NONE as the default zero value.
 */
namespace TelvoFen.Shared.Enums;

public enum StockValidationInfoCodes 
{
    NONE,
    PRODUCTDELETED,
    UPDATESTOCK,
    UNAVAILABLE,
    UPDATEDPRICE,
    EMPTYCART,
    ORDERNOTFOUND
}
