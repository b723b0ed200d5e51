// Stand-in for Android.App.Service (Mono.Android): a component without a screen, with its context.
using Android.Content;

namespace Android.App;

public abstract class Service : Context
{
}
