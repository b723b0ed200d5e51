// Stand-in for Android.OS.BuildVersionCodes (Mono.Android): the API levels the app compares against.
namespace Android.OS;

public enum BuildVersionCodes
{
    O = 26,
    S = 31
}
