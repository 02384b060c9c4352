/*
 * Drives the search screen. On initialization it fetches four ad counts through the search
 * service, then loads saved and recent searches from the local database for binding. Running a
 * search records the search word in the database and navigates to the result screen with that
 * entry; a matching recent entry is reused with a refreshed date. Tapping a recent search copies
 * its word into SearchText and runs the same path, while the count shortcuts navigate with a
 * filter built from a key string. Each settable property raises change notification only when its
 * new value differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraRo.DAL;
using FenraRo.Exceptions;
using FenraRo.Models;
using FenraRo.Services.Authentication;
using FenraRo.Services.Search;
using FenraRo.ViewModels.Base;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    public class SearchViewModel : ViewModelBase, Abstractions.ISearchViewModel
    {
        private readonly ISearchService searchService;
        private readonly IAuthenticationService authenticationService;

        private string searchText;
        private string itAreaAdAmount;
        private string professionalLeveAdAmount;
        private string managerialLevelAdAmount;
        private string allAdAmount;
        /// <summary>
        /// Starts as an empty entry rather than null; SelectedLastSearch replaces it with the
        /// tapped entry.
        /// </summary>
        private DBSearch selectedSearch = new DBSearch();
        /// <summary>
        /// Holds the unfiltered result from GetProfilesAdAmounts, whose AdAmount is overwritten
        /// there with the value shown in AllAdAmount.
        /// </summary>
        private Search AllAdSearchResults = new Search();
        private bool showSavedSearches;
        private bool showLastSearches;
        private IList<DBSearch> lastSearches;
        private IList<DBSearch> savedSearches;

        public string SearchText
        {
            get => searchText;
            set
            {
                if (string.Equals(searchText, value, StringComparison.Ordinal))
                {
                    return;
                }

                searchText = value;

                // ThereIsSearchText is computed from SearchText, so both names are raised together
                // to keep bindings on the derived flag current.
                RaisePropertyChanged(
                    nameof(ThereIsSearchText),
                    nameof(SearchText));
            }
        }

        public bool ThereIsSearchText
        {
            get
            {
                // False for null, empty or whitespace-only text; for example, three spaces gives
                // false and " a " gives true.
                return !string.IsNullOrEmpty(SearchText) && !string.IsNullOrWhiteSpace(SearchText);
            }
        }

        public string ItAreaAdAmount
        {
            get => itAreaAdAmount;
            set
            {
                if (string.Equals(itAreaAdAmount, value, StringComparison.Ordinal))
                {
                    return;
                }

                itAreaAdAmount = value;
                RaisePropertyChanged(() => ItAreaAdAmount);
            }
        }

        public string ProfessionalLeveAdAmount
        {
            get => professionalLeveAdAmount;
            set
            {
                if (string.Equals(professionalLeveAdAmount, value, StringComparison.Ordinal))
                {
                    return;
                }

                professionalLeveAdAmount = value;
                RaisePropertyChanged(() => ProfessionalLeveAdAmount);
            }
        }

        public string ManagerialLevelAdAmount
        {
            get => managerialLevelAdAmount;
            set
            {
                if (string.Equals(managerialLevelAdAmount, value, StringComparison.Ordinal))
                {
                    return;
                }

                managerialLevelAdAmount = value;
                RaisePropertyChanged(() => ManagerialLevelAdAmount);
            }
        }

        public string AllAdAmount
        {
            get => allAdAmount;
            set
            {
                if (string.Equals(allAdAmount, value, StringComparison.Ordinal))
                {
                    return;
                }

                allAdAmount = value;
                RaisePropertyChanged(() => AllAdAmount);
            }
        }

        public IList<DBSearch> LastSearches
        {
            get => lastSearches;
            set
            {
                // For the List instances that GetLastSearch assigns, Equals compares references,
                // so every reload raises a change even when the items are the same.
                if (Equals(lastSearches, value))
                {
                    return;
                }

                lastSearches = value;
                RaisePropertyChanged(() => LastSearches);
            }
        }

        public IList<DBSearch> SavedSearches
        {
            get => savedSearches;
            set
            {
                if (Equals(savedSearches, value))
                {
                    return;
                }

                savedSearches = value;
                RaisePropertyChanged(() => SavedSearches);
            }
        }

        public DBSearch SelectedSearch
        {
            get => selectedSearch;
            set
            {
                if (Equals(selectedSearch, value))
                {
                    return;
                }

                selectedSearch = value;
                RaisePropertyChanged(() => SelectedSearch);
            }
        }

        public ICommand ResultCommand
        {
            get
            {
                // A new Command is built on every get, and its CanExecute returns IsNotBusy when
                // queried, so searching is blocked while GetProfilesAdAmounts holds IsBusy true.
                return new Command(
                    async () => await Search(),
                    () => IsNotBusy);
            }
        }

        public ICommand GoToCompList
        {
            get
            {
                // The string parameter is passed unchanged to CompList, which picks the
                // destination page and filter from it.
                return new Command<string>(async (string parameter) => await CompList(parameter));
            }
        }

        public ICommand SelectedLastSearchCommand
        {
            get
            {
                // The DBSearch parameter goes straight to SelectedLastSearch, which fills the
                // search text and runs Search.
                return new Command<DBSearch>(SelectedLastSearch);
            }
        }

        public bool ShowSavedSearches
        {
            get => showSavedSearches;
            set
            {
                if (showSavedSearches == value)
                {
                    return;
                }

                showSavedSearches = value;
                RaisePropertyChanged(() => ShowSavedSearches);
            }
        }

        public bool ShowLastSearches
        {
            get => showLastSearches;
            set
            {
                if (showLastSearches == value)
                {
                    return;
                }

                showLastSearches = value;
                RaisePropertyChanged(() => ShowLastSearches);
            }
        }


        /// <summary>
        /// Both services arrive through the constructor; NavigationService, DialogService, IsBusy
        /// and ShowGenericError are inherited from ViewModelBase.
        /// </summary>
        public SearchViewModel(ISearchService searchService, IAuthenticationService authenticationService)
        {
            this.searchService = searchService;
            this.authenticationService = authenticationService;
        }

        public async Task Search()
        {
            try
            {
                // Looks for a recent entry with exactly the same word using ordinal ==. If
                // LastSearches has not been loaded yet, ?. yields null and a new entry is created.
                DBSearch dbSearch = LastSearches?.FirstOrDefault(x => x.SearchWord == SearchText);
                DBSearch saveItem;

                if (dbSearch == null)
                {
                    saveItem = new DBSearch
                    {
                        Date = DateTimeOffset.Now,
                        SearchWord = SearchText
                    };
                }
                else
                {
                    // Reusing the found entry means the save receives that same object with only a
                    // newer Date, rather than a second entry for the same word.
                    dbSearch.Date = DateTimeOffset.Now;
                    saveItem = dbSearch;
                }

                // Blank or whitespace-only text is not saved, but the navigation below still runs
                // with the unsaved entry.
                if (!string.IsNullOrWhiteSpace(SearchText))
                {
                    await DataBase.Instance.SaveSearchItemAsync(saveItem);
                }

                // An exception from saving or navigating leaves the user on this screen with the
                // error alert.
                await NavigationService.NavigateToAsync<SearchResultViewModel>(saveItem, true);
            }
            catch (Exception exception)
            {
                await ShowGenericError(exception);
            }
        }

        public override async Task OnAppearing()
        {
            await base.OnAppearing();
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // Counts are fetched before recent searches are read, and base initialization runs
            // last. GetProfilesAdAmounts handles its own errors, but an exception from
            // GetLastSearch leaves this method before base.InitializeAsync.
            await GetProfilesAdAmounts();
            await GetLastSearch();
            await base.InitializeAsync(navigationData);
        }

        public async Task GetProfilesAdAmounts()
        {
            try
            {
                // IsBusy stays true for the whole fetch and is reset in finally, even when an
                // alert is shown.
                IsBusy = true;

                var itAreaFilter = new SearchFilter { Area = "tecnologias-de-la-informacion" };
                // The area request is awaited alone, so it completes before the other three are
                // started; those three are then started back to back and awaited together.
                var itAreaAdSearchResults = await searchService.CustomSearch(itAreaFilter, 0);

                var professionalLevelSearchFilter = new SearchFilter { Level = "profesional" };
                var professionalLevelAdSearchResults = searchService.CustomSearch(professionalLevelSearchFilter, 0);

                var managerialLevelFilter = new SearchFilter { Level = "gerente" };
                var managerialLevelAdSearchResults = searchService.CustomSearch(managerialLevelFilter, 0);

                var noFilter = new SearchFilter();
                var allAdSearchResults = searchService.CustomSearch(noFilter, 0);

                // If any of the three tasks faulted, awaiting WhenAll throws first and the catch
                // blocks handle it. Otherwise the .Result reads below return completed values
                // without blocking.
                await Task.WhenAll(professionalLevelAdSearchResults, managerialLevelAdSearchResults, allAdSearchResults);

                ItAreaAdAmount = itAreaAdSearchResults?.AdAmount;
                // With a key/value pair sequence, no matching key yields a default pair whose
                // Value is null, which is why Value is checked before being marked selected.
                var selectedItAreaResultFilter = itAreaAdSearchResults.ResultFilters.Areas.FirstOrDefault(x => x.Key == "tecnologias-de-la-informacion");
                if (selectedItAreaResultFilter.Value != null)
                {
                    selectedItAreaResultFilter.Value.IsSelected = true;
                }

                ProfessionalLeveAdAmount = professionalLevelAdSearchResults?.Result.AdAmount;
                var selectedProfessionalLevelResultFilter = professionalLevelAdSearchResults.Result.ResultFilters.Levels.FirstOrDefault(x => x.Key == "profesional");
                if (selectedProfessionalLevelResultFilter.Value != null)
                {
                    selectedProfessionalLevelResultFilter.Value.IsSelected = true;
                }

                ManagerialLevelAdAmount = managerialLevelAdSearchResults?.Result.AdAmount;
                var selectedManagerialLevelResultFilter = managerialLevelAdSearchResults.Result.ResultFilters.Levels.FirstOrDefault(x => x.Key == "gerente");
                if (selectedManagerialLevelResultFilter.Value != null)
                {
                    selectedManagerialLevelResultFilter.Value.IsSelected = true;
                }

                // The unfiltered result is kept whole, and its AdAmount is set to the same string
                // shown in AllAdAmount.
                AllAdAmount = allAdSearchResults.Result.AdAmount;
                AllAdSearchResults = allAdSearchResults.Result;
                AllAdSearchResults.AdAmount = AllAdAmount;

            }
            catch (NotConnectedException)
            {
                // A missing connection gets a fixed alert. Every catch here shows a dialog and
                // swallows the error, so InitializeAsync still goes on to load recent searches.
                await DialogService.ShowAlertAsync("Comprueba tu conexión a la red y vuelva a intentarlo", "Sin conexión", "Entendido");
            }
            catch (RequestProviderException exc)
            {
                await DialogService.ShowAlertAsync(exc.Message, "Error", "OK");
            }
            catch (BusinessLogicException exc)
            {
                await DialogService.ShowAlertAsync(exc.Message, "Error", "OK");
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

        public async Task CompList(string selected)
        {
            if (selected.Equals("todos"))
            {
                await NavigationService.NavigateToAsync<SearchResultViewModel>(new SearchFilter(), true);
            }
            else
            {
                if (selected.Equals("gerente") || selected.Equals("profesional"))
                {
                    await NavigationService.NavigateToAsync<SearchResultByCompanyViewModel>(new SearchFilter { Level = selected }, true);

                }

                if (selected.Equals("tecnologias-de-la-informacion"))
                {
                    await NavigationService.NavigateToAsync<SearchResultByCompanyViewModel>(new SearchFilter { Area = selected }, true);

                }
            }
        }

        public async Task GetLastSearch()
        {
            try
            {
                // Favorites and distinct recent items are read one after the other and
                // materialized with ToList, so Count is available below.
                var dbFavorites = (await DataBase.Instance.GetSearchFavorites()).ToList();
                SavedSearches = dbFavorites;

                var dbLastSearch = (await DataBase.Instance.GetSearchItemsDistinct()).ToList();
                LastSearches = dbLastSearch;

                // The || keeps a section visible once it has been shown, so a later empty load
                // never hides it. For example, with the flag false and 2 saved items, the flag
                // becomes true.
                ShowSavedSearches = ShowSavedSearches || SavedSearches?.Count > 0;
                ShowLastSearches = ShowLastSearches || LastSearches?.Count > 0;
            }
            catch (Exception exc)
            {
                // Errors from either database read go back to the caller, InitializeAsync, which
                // does not catch them.
                throw exc;
            }
        }

        /// <summary>
        /// Returns void to match the Action&lt;DBSearch&gt; taken by Command&lt;DBSearch&gt;.
        /// Search catches its own exceptions, but a null argument throws at the first line, before
        /// Search is reached.
        /// </summary>
        public async void SelectedLastSearch(DBSearch dBSearch)
        {
            // Search then looks up LastSearches by this word. An entry tapped from that list is
            // found and reused, while a saved entry is reused only if a recent one has the same
            // word.
            SelectedSearch = dBSearch; SearchText = dBSearch.SearchWord;
            // The date is set here, and Search sets it again when it finds a LastSearches match.
            SelectedSearch.Date = DateTimeOffset.Now;
            await Search();
        }
    }
}
