/*
 * Returns the Android secure ID, read through the Forms context's content resolver, as the device
 * identifier for the shared interface.
 */
using Android.Provider;
using FenraRo.DependencyServices;
using FenraRo.Android.DependencyServicesImplementation;

[assembly: Xamarin.Forms.Dependency(typeof(DeviceInfo))]
namespace FenraRo.Android.DependencyServicesImplementation
{
    public class DeviceInfo : IDeviceInfo
    {
        public string GetDeviceIdentifier()
        {
            return Settings.Secure.GetString(Xamarin.Forms.Forms.Context.ContentResolver, Settings.Secure.AndroidId);
        }
    }
}
