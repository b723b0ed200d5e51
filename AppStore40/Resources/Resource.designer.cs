// On Android, aapt generates this class from Resources/ (Resource.designer.cs) at build time.
// There is no Android build here, so it is written out with the ids the code names.
// The ids are the ones `aapt package -m -J out -M <manifest with only package=...> -S Resources`
// (Debian's aapt) puts into R.java for these resources; the app's own AndroidManifest.xml needs
// the framework's android.jar (-I), which Debian does not ship.
namespace AppStore_40
{
    public partial class Resource
    {
        public partial class Color
        {
            public const int colorPrimary = 0x7f030000;
        }

        public partial class Mipmap
        {
            public const int appicon_round = 0x7f020000;
            public const int itemcreditcard = 0x7f020001;
            public const int show = 0x7f020002;
        }
    }
}
