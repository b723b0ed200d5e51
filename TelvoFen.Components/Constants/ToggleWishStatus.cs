/*
 * Kept as string constants, so results are compared by string equality rather than as enum values.
 */
namespace TelvoFen.Components.Constants
{
    public class ToggleWishStatus
    {
        public const string Inserted = "Inserted";
        public const string Deleted = "Deleted";
        public const string Error = "Error";
    }
}
