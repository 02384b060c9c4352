/*
 * Launcher activity shown with the splash theme. On each resume it starts MainActivity, and
 * NoHistory takes the splash off the back stack once it is left.
 */
using Android.App;
using Android.Content;

namespace FenraRo.Android
{
    [Activity(MainLauncher = true, NoHistory = true, Label = "Trabajo", Theme = "@style/Splashscreen")]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        protected override void OnResume()
        {
            base.OnResume();
            // The Task runs the StartActivity call off the UI thread, so OnResume returns without
            // waiting for it.
            System.Threading.Tasks.Task startupWork = new System.Threading.Tasks.Task(() => {
                StartActivity(new Intent(Application.Context, typeof(MainActivity)));
            });
            startupWork.Start();
        }
    }
}
