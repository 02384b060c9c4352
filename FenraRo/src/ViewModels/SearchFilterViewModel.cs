/*
 * Lets the user narrow a search by areas, levels and one salary, starting from the filter options
 * of the current results. InitializeAsync reads those options and their marks; the area and level
 * commands open AreaSelectionViewModel with every option and replace the chosen list with what it
 * returns. The apply command turns the choices into comma-joined slugs, hands them back and closes
 * the page.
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
    /// Filters a search by areas, levels and salary, offered from the results' filter options;
    /// applying hands a SearchFilter with those three back to the results.
    /// </summary>
    public class SearchFilterViewModel : ViewModelWithResult<SearchFilter>
    {
        /// <summary>
        /// An empty filter until InitializeAsync, and kept when the navigation data brings no
        /// ResultFilters.
        /// </summary>
        private SearchResultFilter resultFilters = new SearchResultFilter();
        private IList<FilterOption> areasObList;
        private IList<FilterOption> levelsObList;
        private IList<FilterOption> salaryObList;
        private FilterOption selectedSalary;

        /// <summary>
        /// The chosen areas.
        /// </summary>
        public IList<FilterOption> AreasObList
        {
            get => areasObList;
            private set
            {
                areasObList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The chosen levels.
        /// </summary>
        public IList<FilterOption> LevelsObList
        {
            get => levelsObList;
            private set
            {
                levelsObList = value;
                OnPropertyChanged();
            }
        }

        public IList<FilterOption> SalaryObList
        {
            get => salaryObList;
            private set
            {
                salaryObList = value;
                OnPropertyChanged();
            }
        }

        public FilterOption SelectedSalary
        {
            get => selectedSalary;
            set
            {
                selectedSalary = value;
                OnPropertyChanged();
            }
        }

        public ICommand BackCommand => new Command(async () => await NavigationService.PopAsync());

        /// <summary>
        /// All areas go to the selection page, not only the chosen ones, and its returned list
        /// replaces AreasObList as a whole.
        /// </summary>
        public ICommand AreasSelection => new Command(async () =>
            await NavigationService.NavigateToWithResultAsync<AreaSelectionViewModel, IList<FilterOption>>(
                chosen => AreasObList = chosen, resultFilters.Areas.Values.ToList()));

        /// <summary>
        /// Same flow as for areas, over the levels.
        /// </summary>
        public ICommand LevelsSelection => new Command(async () =>
            await NavigationService.NavigateToWithResultAsync<AreaSelectionViewModel, IList<FilterOption>>(
                chosen => LevelsObList = chosen, resultFilters.Levels.Values.ToList()));

        public ICommand AplyFiltersCommand => new Command(async () =>
        {
            // The result is handed over before the page closes; Salary is null when no salary is
            // selected.
            OnResultAction?.Invoke(new SearchFilter
            {
                Area = Slugs(AreasObList),
                Level = Slugs(LevelsObList),
                Salary = SelectedSalary?.Slug
            });
            await NavigationService.PopAsync();
        });

        /// <summary>
        /// Takes the results' Search; its filter options come marked with the current choice.
        /// </summary>
        public override Task InitializeAsync(object navigationData)
        {
            resultFilters = (navigationData as Search)?.ResultFilters ?? resultFilters;
            AreasObList = resultFilters.Areas.Values.Where(a => a.IsSelected).ToList();
            LevelsObList = resultFilters.Levels.Values.Where(l => l.IsSelected).ToList();
            // The results' own salary list is shown, not a copy.
            SalaryObList = resultFilters.Salaries;
            // The first salary marked as selected is preselected; with none marked it is null, and
            // no salary is sent.
            SelectedSalary = SalaryObList.FirstOrDefault(s => s.IsSelected);
            return base.InitializeAsync(navigationData);
        }

        /// <summary>
        /// Null when nothing is chosen, so the search leaves that filter out.
        /// </summary>
        private static string Slugs(IList<FilterOption> options)
        {
            // For example slugs "ventas" and "it" give "ventas,it".
            return options == null || options.Count == 0 ? null : string.Join(",", options.Select(o => o.Slug));
        }
    }
}
