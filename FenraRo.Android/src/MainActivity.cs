/*
 * Starts the Xamarin.Forms app inside an Android activity: Forms and the current-activity plugin
 * are both initialized with this activity before LoadApplication hands over the shared App.
 */
using Android.App;
using Android.OS;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace FenraRo.Android
{
    [Activity(Label = "Trabajo")]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Forms.Init(this, bundle);
            CrossCurrentActivity.Current.Init(this, bundle);
            LoadApplication(new App());
        }
    }
}
