// Stand-in for Xamarin.Essentials' VersionTracking: the app's version and build history, kept in versiontracking.json in the app data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        private class History
        {
            public List<string> Versions { get; set; } = new List<string>();

            public List<string> Builds { get; set; } = new List<string>();
        }

        private static string loadedFile;
        private static Lazy<History> loaded;

        // Read once per install: another app data folder (a new HOME in the same process) has its own history.
        private static Lazy<History> history
        {
            get
            {
                var file = AppDataFolder.File("versiontracking.json");
                if (file != loadedFile)
                {
                    loadedFile = file;
                    loaded = new Lazy<History>(Load);
                }
                return loaded;
            }
        }

        private static bool isFirstLaunchEver;
        private static bool isFirstLaunchForCurrentVersion;
        private static bool isFirstLaunchForCurrentBuild;

        // The app's version is its FenraRo assembly's (the entry assembly's when that is not loaded):
        // major.minor.build is the version, the revision is the build number.
        private static Version AppVersion => (AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "FenraRo")
            ?? Assembly.GetEntryAssembly()).GetName().Version;

        public static string CurrentVersion => AppVersion.ToString(3);

        public static string CurrentBuild => AppVersion.Revision.ToString();

        public static bool IsFirstLaunchEver
        {
            get { Track(); return isFirstLaunchEver; }
        }

        public static bool IsFirstLaunchForCurrentVersion
        {
            get { Track(); return isFirstLaunchForCurrentVersion; }
        }

        public static bool IsFirstLaunchForCurrentBuild
        {
            get { Track(); return isFirstLaunchForCurrentBuild; }
        }

        public static string PreviousVersion => Previous(history.Value.Versions);

        public static string PreviousBuild => Previous(history.Value.Builds);

        public static string FirstInstalledVersion => history.Value.Versions.FirstOrDefault();

        public static string FirstInstalledBuild => history.Value.Builds.FirstOrDefault();

        public static IEnumerable<string> VersionHistory => history.Value.Versions.ToArray();

        public static IEnumerable<string> BuildHistory => history.Value.Builds.ToArray();

        public static void Track()
        {
            _ = history.Value;
        }

        // The one before the current entry, which is the last.
        private static string Previous(List<string> trail) => trail.Count >= 2 ? trail[trail.Count - 2] : null;

        // Reads the history once per start and adds this start's version and build when they are new.
        private static History Load()
        {
            var file = AppDataFolder.File("versiontracking.json");
            isFirstLaunchEver = !File.Exists(file);
            var loaded = isFirstLaunchEver ? new History() : JsonSerializer.Deserialize<History>(File.ReadAllText(file));
            isFirstLaunchForCurrentVersion = !loaded.Versions.Contains(CurrentVersion);
            isFirstLaunchForCurrentBuild = !loaded.Builds.Contains(CurrentBuild);
            if (isFirstLaunchForCurrentVersion)
                loaded.Versions.Add(CurrentVersion);
            if (isFirstLaunchForCurrentBuild)
                loaded.Builds.Add(CurrentBuild);
            if (isFirstLaunchForCurrentVersion || isFirstLaunchForCurrentBuild)
                File.WriteAllText(file, JsonSerializer.Serialize(loaded));
            return loaded;
        }
    }
}
