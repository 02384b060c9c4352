/*
 * Shows the filter options passed in by navigation, lets the user toggle them, and reports the
 * selected subset through OnResultAction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraRo.Models;
using FenraRo.ViewModels.Base;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    /// <summary>
    /// Picks any number of filter options (areas or levels); a tap toggles one. However the page is
    /// left, GoBack hands the chosen ones back.
    /// </summary>
    public class AreaSelectionViewModel : ViewModelWithResult<IList<FilterOption>>
    {
        private IList<FilterOption> options = new List<FilterOption>();
        private FilterOption selectedOption;

        public IList<FilterOption> Options
        {
            get => options;
            private set
            {
                options = value;
                OnPropertyChanged();
            }
        }

        public FilterOption SelectedOption
        {
            get => selectedOption;
            set
            {
                selectedOption = value;
                // Each assignment flips the option it is given, so selecting an option twice
                // clears it; null changes nothing.
                if (value != null)
                    value.IsSelected = !value.IsSelected;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Both commands only pop the page; the selection reaches the caller through GoBack, so
        /// Back and Save return the same options.
        /// </summary>
        public ICommand BackCommand => new Command(async () => await NavigationService.PopAsync());

        public ICommand SaveCommand => new Command(async () => await NavigationService.PopAsync());

        public override Task InitializeAsync(object navigationData)
        {
            // Data that is not a list of options keeps the current list.
            Options = navigationData as IList<FilterOption> ?? Options;
            return base.InitializeAsync(navigationData);
        }

        public void GoBack()
        {
            // For example three options with only the second marked give a new list holding that
            // one.
            OnResultAction?.Invoke(Options.Where(o => o.IsSelected).ToList());
        }
    }
}
