/*
 * Turns Xamarin.Essentials version-tracking data and the device type into bindable strings for an
 * about screen. InitializeAsync is the only place the values are read. It copies each
 * VersionTracking value into one property, then returns the base initialization task. Each
 * property's setter raises PropertyChanged only when the new string differs from the stored one.
 * Every property is a plain string, so booleans, enums and history lists are formatted here rather
 * than in the view.
 */
using System.Linq;
using System.Threading.Tasks;
using FenraRo.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    public class AboutPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Each backing field starts null and is filled only by InitializeAsync. Every property
        /// below repeats the same guard-then-notify setter, so a new property should follow that
        /// shape to keep bindings refreshing.
        /// </summary>
        string _firstLaunch;
        public string FirstLaunch
        {
            get { return _firstLaunch; }
            set
            {
                // string.Equals compares ordinally and treats two nulls as equal. Assigning the
                // same text again, or null over null, therefore raises no PropertyChanged event.
                if (string.Equals(_firstLaunch, value))
                {
                    return;
                }
                _firstLaunch = value;
                OnPropertyChanged(nameof(FirstLaunch));
            }
        }
        string _firstLaunchCurrent;
        public string FirstLaunchCurrent
        {
            get { return _firstLaunchCurrent; }
            set
            {
                if (string.Equals(_firstLaunchCurrent, value))
                {
                    return;
                }
                _firstLaunchCurrent = value;
                OnPropertyChanged(nameof(FirstLaunchCurrent));
            }
        }
        string _firstLaunchBuild;
        public string FirstLaunchBuild
        {
            get { return _firstLaunchBuild; }
            set
            {
                if (string.Equals(_firstLaunchBuild, value))
                {
                    return;
                }
                _firstLaunchBuild = value;
                OnPropertyChanged(nameof(FirstLaunchBuild));
            }
        }
        string _currentVersion;
        public string CurrentVersion
        {
            get { return _currentVersion; }
            set
            {
                if (string.Equals(_currentVersion, value))
                {
                    return;
                }
                _currentVersion = value;
                OnPropertyChanged(nameof(CurrentVersion));
            }
        }
        string _currentBuild;
        public string CurrentBuild
        {
            get { return _currentBuild; }
            set
            {
                if (string.Equals(_currentBuild, value))
                {
                    return;
                }
                _currentBuild = value;
                OnPropertyChanged(nameof(CurrentBuild));
            }
        }
        string _previousVersion;
        public string PreviousVersion
        {
            get { return _previousVersion; }
            set
            {
                if (string.Equals(_previousVersion, value))
                {
                    return;
                }
                _previousVersion = value;
                OnPropertyChanged(nameof(PreviousVersion));
            }
        }
        string _previousBuild;
        public string PreviousBuild
        {
            get { return _previousBuild; }
            set
            {
                if (string.Equals(_previousBuild, value))
                {
                    return;
                }
                _previousBuild = value;
                OnPropertyChanged(nameof(PreviousBuild));
            }
        }
        string _firstVersion;
        public string FirstVersion
        {
            get { return _firstVersion; }
            set
            {
                if (string.Equals(_firstVersion, value))
                {
                    return;
                }
                _firstVersion = value;
                OnPropertyChanged(nameof(FirstVersion));
            }
        }
        string _firstBuild;
        public string FirstBuild
        {
            get { return _firstBuild; }
            set
            {
                if (string.Equals(_firstBuild, value))
                {
                    return;
                }
                _firstBuild = value;
                OnPropertyChanged(nameof(FirstBuild));
            }
        }
        string _versionHistory;
        public string VersionHistory
        {
            get { return _versionHistory; }
            set
            {
                if (string.Equals(_versionHistory, value))
                {
                    return;
                }
                _versionHistory = value;
                OnPropertyChanged(nameof(VersionHistory));
            }
        }
        string _buildHistory;
        public string BuildHistory
        {
            get { return _buildHistory; }
            set
            {
                if (string.Equals(_buildHistory, value))
                {
                    return;
                }
                _buildHistory = value;
                OnPropertyChanged(nameof(BuildHistory));
            }
        }
        string _deviceType;
        public string DeviceType
        {
            get { return _deviceType; }
            set
            {
                if (string.Equals(_deviceType, value))
                {
                    return;
                }
                _deviceType = value;
                OnPropertyChanged(nameof(DeviceType));
            }
        }

        public override Task InitializeAsync(object navigationData)
        {
            // The three first-launch flags become "True" or "False" through bool.ToString, so the
            // view receives text, not booleans.
            FirstLaunch = VersionTracking.IsFirstLaunchEver.ToString();
            FirstLaunchCurrent = VersionTracking.IsFirstLaunchForCurrentVersion.ToString();
            FirstLaunchBuild = VersionTracking.IsFirstLaunchForCurrentBuild.ToString();
            // Version and build strings are copied without conversion. A null from the library
            // leaves the matching property null.
            CurrentVersion = VersionTracking.CurrentVersion;
            CurrentBuild = VersionTracking.CurrentBuild;
            PreviousVersion = VersionTracking.PreviousVersion;
            PreviousBuild = VersionTracking.PreviousBuild;
            FirstVersion = VersionTracking.FirstInstalledVersion;
            FirstBuild = VersionTracking.FirstInstalledBuild;
            // Each history is a sequence of strings, materialized with ToArray and joined by a
            // dash. A version history of 1.0, 1.1 and 1.2 becomes "1.0-1.1-1.2". A single entry
            // yields just that entry, and an empty history yields an empty string.
            VersionHistory = string.Join("-", VersionTracking.VersionHistory.ToArray());
            BuildHistory = string.Join("-", VersionTracking.BuildHistory.ToArray());
            // DeviceType is an enum, so ToString yields the member name, such as Physical or
            // Virtual.
            DeviceType = DeviceInfo.DeviceType.ToString();

            // All properties are assigned synchronously before the base task is returned, so they
            // are populated by the time the caller receives that task.
            return base.InitializeAsync(navigationData);
        }
    }
}
