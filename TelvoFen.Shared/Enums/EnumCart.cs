/*
 * Cart update kinds, nested so that code refers to them as EnumCart.UpdateTypes.
 */
namespace TelvoFen.Shared.Enums
{
    public class EnumCart
    {
        public enum UpdateTypes
        {
            INSERT,
            UPDATE,
            DELETE,
            Create = INSERT,
            Add = INSERT,
            Update = UPDATE,
            Delete = DELETE
        }
    }
}
