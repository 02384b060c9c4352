/*
 * Loads the companies matching the filter passed on navigation, one page at a time, and keeps the
 * paging state in page and ItemThreshold. InitializeAsync loads page 0, and LoadMoreCommand asks
 * for the page after the last one that loaded. Both go through LoadCompanies, whose IsBusy guard
 * lets only one request run at a time. Choosing a company navigates to SearchResultViewModel with
 * a SearchFilter that carries that company together with this page's level and area.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraRo.Exceptions;
using FenraRo.Models;
using FenraRo.Services.Search;
using FenraRo.ViewModels.Base;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    /// <summary>
    /// The companies with ads for a level or an area (a SearchFilter with Level or Area), page by
    /// page; a company opens its results.
    /// </summary>
    public class SearchResultByCompanyViewModel : ViewModelBase
    {
        private readonly ISearchService searchService;

        private SearchFilter filter = new SearchFilter();
        private int page;
        private ObservableCollection<Company> results;
        private Company selectedResult;
        private string adAmount;
        /// <summary>
        /// -1 means no further page is wanted; LoadCompanies sets it to 1 only while fewer
        /// companies are shown than the total.
        /// </summary>
        private int itemThreshold = -1;

        public ObservableCollection<Company> Results
        {
            get => results;
            private set
            {
                results = value;
                OnPropertyChanged();
            }
        }

        public Company SelectedResult
        {
            get => selectedResult;
            set
            {
                selectedResult = value;
                OnPropertyChanged();
                // Every assignment opens the company, even a repeat of the same one; OpenCompany
                // ignores null.
                OpenCompany(value);
            }
        }

        /// <summary>
        /// The number of companies.
        /// </summary>
        public string AdAmount
        {
            get => adAmount;
            private set
            {
                adAmount = value;
                OnPropertyChanged();
            }
        }

        public int ItemThreshold
        {
            get => itemThreshold;
            private set
            {
                itemThreshold = value;
                OnPropertyChanged();
            }
        }

        public ICommand BackCommand => new Command(async () => await NavigationService.PopAsync());

        /// <summary>
        /// The next page is based on the last load that succeeded, so a failed or null request
        /// leaves page unchanged and the same page is asked for again.
        /// </summary>
        public ICommand LoadMoreCommand => new Command(async () => await LoadCompanies(page + 1));

        public SearchResultByCompanyViewModel(ISearchService searchService)
        {
            this.searchService = searchService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // An argument that is missing or is not a SearchFilter keeps the empty filter created
            // with the field.
            filter = navigationData as SearchFilter ?? filter;
            await LoadCompanies(0);
            await base.InitializeAsync(navigationData);
        }

        private async Task LoadCompanies(int page)
        {
            // A call that arrives while a load runs is dropped, not queued.
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                // Level takes precedence: Area is sent only when Level is null, even if both are
                // set.
                var companies = filter.Level != null
                    ? await searchService.GetCompaniesForLevel(filter.Level, page)
                    : await searchService.GetCompaniesForArea(filter.Area, page);
                // A null answer ends paging and leaves Results as it was.
                if (companies == null)
                {
                    ItemThreshold = -1;
                    return;
                }

                // Page 0 replaces the list and takes the total from its AdAmount; later pages
                // append and keep the total that page 0 reported.
                if (page == 0)
                {
                    AdAmount = companies.AdAmount;
                    Results = new ObservableCollection<Company>(companies.ObjectResponse);
                }
                else
                {
                    foreach (var company in companies.ObjectResponse)
                    {
                        Results.Add(company);
                    }
                }

                this.page = page;
                // AdAmount is text, so an unparsable value leaves total at 0 and paging stops.
                // Example: with a total of 45 and 40 shown after a page that brought 20, the
                // threshold stays 1; once 45 are shown, or a page comes back empty, it becomes -1.
                int.TryParse(AdAmount, out var total);
                ItemThreshold = companies.ObjectResponse.Count > 0 && Results.Count < total ? 1 : -1;
            }
            catch (NotConnectedException)
            {
                await DialogService.ShowAlertAsync("Comprueba tu conexión a la red y vuelva a intentarlo", "Sin conexión", "Entendido");
            }
            catch (Exception exc)
            {
                await DialogService.ShowAlertAsync(exc.Message, "Error", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void OpenCompany(Company company)
        {
            if (company == null)
                return;

            // Level and area go along, so the results stay within this page's scope, narrowed to
            // the chosen company.
            await NavigationService.NavigateToAsync<SearchResultViewModel>(
                new SearchFilter { Company = company, Level = filter.Level, Area = filter.Area });
        }
    }
}
