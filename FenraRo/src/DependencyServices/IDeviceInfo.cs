/*
 * Returns an identifier for the current device as a string.
 */
namespace FenraRo.DependencyServices
{
    public interface IDeviceInfo
    {
        string GetDeviceIdentifier();
    }
}
