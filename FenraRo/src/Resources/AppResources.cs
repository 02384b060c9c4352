using System.Resources;

namespace FenraRo.Resources
{
    /// <summary>
    /// The app's texts (AppResources.resx beside this file, in Spanish).
    /// </summary>
    public static class AppResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager(typeof(AppResources).FullName, typeof(AppResources).Assembly));
    }
}
