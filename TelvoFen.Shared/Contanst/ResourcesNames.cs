/*
 * Declares an empty internal class with no members.
 */
namespace TelvoFen.Shared.Contanst
{
    class ResourcesNames
    {
    }
}
