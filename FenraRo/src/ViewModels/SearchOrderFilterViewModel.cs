/*
 * Holds the three ordering choices and tracks which one is checked, so the page shows a single
 * selected row and can report that row's Order value back through OnResultAction. InitializeAsync
 * checks the option whose Order equals the string it receives. Setting SelectedOption updates
 * IsSelected on every option, and each OrderOption raises its own change event so its row redraws.
 * Both commands only pop the page; GoBack passes null as the result when no option is checked.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraRo.ViewModels.Base;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    /// <summary>
    /// Picks how the results are ordered; however the page is left, GoBack hands the chosen order
    /// (the search's "orden" value) back.
    /// </summary>
    public class SearchOrderFilterViewModel : ViewModelWithResult<string>
    {
        /// <summary>
        /// The checked option, or null; it is kept in step with the IsSelected flags by the
        /// SelectedOption setter.
        /// </summary>
        private OrderOption selectedOption;

        public IList<OrderOption> Options { get; } = new List<OrderOption>
        {
            new OrderOption { OptionName = "Más recientes", Icon = "ic_publish_time.png", Order = "fecha" },
            new OrderOption { OptionName = "Mayor salario", Icon = "ic_refine_results.png", Order = "salario" },
            new OrderOption { OptionName = "Relevancia", Icon = "ic_sort_list.png", Order = "relevancia" }
        };

        public OrderOption SelectedOption
        {
            get => selectedOption;
            set
            {
                selectedOption = value;
                foreach (var option in Options)
                {
                    // Options are compared by reference, so only an instance taken from Options
                    // gets checked; null or any other object unchecks all three.
                    option.IsSelected = option == value;
                }
                OnPropertyChanged();
            }
        }

        public ICommand BackCommand => new Command(async () => await NavigationService.PopAsync());

        public ICommand AplyFiltersCommand => new Command(async () => await NavigationService.PopAsync());

        /// <summary>
        /// Takes the current order; with none, nothing is checked.
        /// </summary>
        public override Task InitializeAsync(object navigationData)
        {
            // A non-string argument counts as null, and null equals none of the three Order
            // values, so SelectedOption becomes null.
            SelectedOption = Options.FirstOrDefault(o => o.Order == navigationData as string);
            return base.InitializeAsync(navigationData);
        }

        public void GoBack()
        {
            OnResultAction?.Invoke(SelectedOption?.Order);
        }

        public class OrderOption : INotifyPropertyChanged
        {
            private bool isSelected;

            public string OptionName { get; set; }

            public string Icon { get; set; }

            public string Order { get; set; }

            public bool IsSelected
            {
                get => isSelected;
                set
                {
                    isSelected = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
