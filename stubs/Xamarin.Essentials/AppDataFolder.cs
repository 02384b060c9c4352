// Stand-in for the app's private folder where Xamarin.Essentials keeps its data: the user's Documents folder here.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    internal static class AppDataFolder
    {
        public static string File(string name)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
            return Path.Combine(folder, name);
        }
    }
}
