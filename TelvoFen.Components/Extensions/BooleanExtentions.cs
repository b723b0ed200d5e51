/*
 * Conditional-value helpers on bool. If and Else return default(T), which is null for reference
 * types, in the branch they lack.
 */
namespace TelvoFen.Components.Extensions;

public static class BooleanExtentions
{
    public static T IfElse<T>(this bool condition, T whenTrue, T whenFalse) => condition ? whenTrue : whenFalse;

    public static T If<T>(this bool condition, T whenTrue) => condition ? whenTrue : default;

    public static T Else<T>(this bool condition, T whenFalse) => condition ? default : whenFalse;
}
