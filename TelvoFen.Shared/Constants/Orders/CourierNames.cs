/*
 * Identifiers for the two courier services that orders can use.
 */
namespace TelvoFen.Shared.Constants.Orders;

public class CourierNames
{
    public const string Alpesa = "Alpesa";
    public const string LaColonia = "LaColonia";
}
