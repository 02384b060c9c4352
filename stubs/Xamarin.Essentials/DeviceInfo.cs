// Stand-in for Xamarin.Essentials' DeviceInfo: the device type; the app runs on this machine, a physical device.
namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual
    }

    public static class DeviceInfo
    {
        public static DeviceType DeviceType => DeviceType.Physical;
    }
}
