// Stand-in for Xamarin.Essentials' SecureStorage: key/value pairs kept in securestorage.json in the app data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly string file = AppDataFolder.File("securestorage.json");
        private static readonly object sync = new object();

        private static Dictionary<string, string> Read()
        {
            return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        public static Task<string> GetAsync(string key)
        {
            lock (sync)
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            lock (sync)
            {
                var values = Read();
                values[key] = value;
                // Values are written to the file as plain JSON text, unlike Xamarin.Essentials,
                // which encrypts them in the platform's secure store (Keychain or Keystore).
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (sync)
            {
                var values = Read();
                if (!values.Remove(key))
                    return false;
                File.WriteAllText(file, JsonSerializer.Serialize(values));
                return true;
            }
        }

        public static void RemoveAll()
        {
            lock (sync)
                File.Delete(file);
        }
    }
}
