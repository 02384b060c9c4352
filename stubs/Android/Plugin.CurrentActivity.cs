// Stand-in for the Plugin.CurrentActivity package: the app's context, taken from the activity that initializes it.
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Context AppContext { get; set; }

        public void Init(Activity activity, Bundle bundle)
        {
            AppContext = activity.ApplicationContext;
        }
    }
}
