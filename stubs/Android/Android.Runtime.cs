// Stand-in for Xamarin.Android's Android.Runtime.ResourceIdManager.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Xamarin.Android renumbers the resource ids of referenced libraries here. No library
        /// resources are packaged with this head, so the ids in Resource.designer.cs stay as they are.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
