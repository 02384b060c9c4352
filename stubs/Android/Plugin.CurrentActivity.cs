// Stand-in for the Plugin.CurrentActivity package: the activity that initialized it and the app's context.
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Activity Activity { get; set; }

        public Context AppContext { get; set; }

        public void Init(Activity activity, Bundle bundle)
        {
            Activity = activity;
            AppContext = activity.ApplicationContext;
        }
    }
}
