/*
 * Status codes for each order stage, with a pickup variant and a delivery variant. The Get methods
 * choose between them by order type.
 */
namespace TelvoFen.Shared.Constants.Orders;
public class OrderStatus
{
    public const string CanceledStatu = "Canceled";

    #region tipo Delibery
    /// <summary>
    /// Delivery codes are static fields, not constants, so they cannot appear in switch case labels
    /// or attribute arguments.
    /// </summary>
    public static string DeliveryIngresada = "delivery-Ingresada";

    public static string DeliveryEnproceso = "delivery-enproceso";

    public static string DeliveryFacturado = "delivery-facturado";

    public static string DeliveryEnRuta = "delivery-enruta";

    public static string DeliveryCompletada = "delivery-completada";
    #endregion

    #region tipo Pickup

    public const string PickupIngresada = "Ingresada";

    public const string PickupEnproceso = "Enproceso";

    public const string PickupFacturado = "Facturado";

    public const string PickupCompletada = "Completada";

    #endregion

    /// <summary>
    /// Only an exact OrderTypes.OrderPicking match gives the pickup code, and any other value,
    /// including null, gives the delivery code. GetEntered("OrderPicking") returns "Ingresada",
    /// while GetEntered(null) returns "delivery-Ingresada".
    /// </summary>
    public static string GetEntered(string orderType)
    {
        return orderType == OrderTypes.OrderPicking ? PickupIngresada : DeliveryIngresada;
    }

    public static string GetInProcess(string orderType)
    {
        return orderType == OrderTypes.OrderPicking ? PickupEnproceso : DeliveryEnproceso;
    }

    public static string GetBilled(string orderType)
    {
        return orderType == OrderTypes.OrderPicking ? PickupFacturado : DeliveryFacturado;
    }

    public static string GetCompleted(string orderType)
    {
        return orderType == OrderTypes.OrderPicking ? PickupCompletada : DeliveryCompletada;
    }

}
