// Stand-in for Xamarin.Android's Android.Provider.Settings: the device's Android id, made once and kept in the app data folder.
using System;
using System.IO;
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// Gives the named secure setting; only the Android id is held (null for any other, as
            /// Android gives for a missing setting).
            /// </summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                    return null;
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
                var file = Path.Combine(folder, AndroidId);
                if (!File.Exists(file))
                    File.WriteAllText(file, Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(8)).ToLowerInvariant());
                return File.ReadAllText(file).Trim();
            }
        }
    }
}
