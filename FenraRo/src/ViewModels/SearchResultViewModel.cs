/*
 * Runs one ad search around a single SearchFilter and keeps its result list, paging state and tab
 * state together. InitializeAsync builds that filter from whichever kind of navigation argument
 * arrives and then loads page 0. Each later change (a tab, the filter page's answer or the order
 * page's answer) edits the same Filter and reloads from page 0, while LoadMoreCommand appends the
 * next page. Search merges every page with the local database to mark ads already seen and ads
 * saved as favourites, and all loads share the IsBusy guard. Favourite toggles, saved searches and
 * the detail page's applied answer update the shown items in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraRo.DAL;
using FenraRo.Exceptions;
using FenraRo.Helpers;
using FenraRo.Models;
using FenraRo.Models.DTO;
using FenraRo.Services.Ad;
using FenraRo.Services.Favourites;
using FenraRo.Services.Search;
using FenraRo.ViewModels.Base;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    /// <summary>
    /// The ads of a search (a word, a filter, a company or a search-filter push), page by page,
    /// narrowed by the All / New / Seen / Applied tabs, with its filter and order pages.
    /// </summary>
    public class SearchResultViewModel : ViewModelBase
    {
        private readonly ISearchService searchService;
        private readonly IFavouritesService favouritesService;
        private readonly IAdService adService;

        /// <summary>
        /// Index of the last page that loaded; LoadMoreCommand asks for page + 1.
        /// </summary>
        private int page;
        /// <summary>
        /// The stored search for the typed word, if one was found. SaveSearch reuses this object
        /// and creates one only when it is null.
        /// </summary>
        private DBSearch savedSearch;
        private SearchFilter filter = new SearchFilter();
        private Models.Search searchResults;
        private ObservableCollection<SearchResult> results;
        private SearchResult selectedResult;
        private int itemThreshold = -1;
        private string searchText;
        private bool canSaveSearch;
        private bool isFavorite;
        private bool showMore;

        public SearchFilter Filter
        {
            get => filter;
            private set
            {
                filter = value;
                // Replacing the filter also refreshes every property derived from it, so the
                // company header, tab state and title follow.
                RaisePropertyChanged(nameof(Filter), nameof(AllSelected), nameof(Company), nameof(ShowCompanyInfo),
                    nameof(CompanyHasDescription), nameof(Title));
            }
        }

        /// <summary>
        /// The first page's answer: its AdAmount is the count shown and its filters feed the
        /// filter page.
        /// </summary>
        public Models.Search SearchResults
        {
            get => searchResults;
            private set
            {
                searchResults = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<SearchResult> Results
        {
            get => results;
            private set
            {
                results = value;
                OnPropertyChanged();
            }
        }

        public SearchResult SelectedResult
        {
            get => selectedResult;
            set
            {
                // An equal item is ignored, so assigning it again does not open the detail a
                // second time.
                if (Equals(selectedResult, value))
                    return;

                selectedResult = value;
                OnPropertyChanged();
                OpenResult(value);
            }
        }

        /// <summary>
        /// -1 once every result is loaded, so the list stops asking for more.
        /// </summary>
        public int ItemThreshold
        {
            get => itemThreshold;
            private set
            {
                itemThreshold = value;
                OnPropertyChanged();
            }
        }

        public string SearchText
        {
            get => searchText;
            private set
            {
                searchText = value;
                RaisePropertyChanged(nameof(SearchText), nameof(ThereIsSearchText));
            }
        }

        public bool ThereIsSearchText => !string.IsNullOrWhiteSpace(SearchText);

        /// <summary>
        /// Only a typed word can be saved.
        /// </summary>
        public bool CanSaveSearch
        {
            get => canSaveSearch;
            private set
            {
                canSaveSearch = value;
                OnPropertyChanged();
            }
        }

        public bool IsFavorite
        {
            get => isFavorite;
            private set
            {
                isFavorite = value;
                OnPropertyChanged();
            }
        }

        public bool LoggedIn => Settings.IsLoggedIn;

        /// <summary>
        /// True only when none of the narrowing flags is set, which is the All tab.
        /// </summary>
        public bool AllSelected => !Filter.New && !Filter.Seen && !Filter.Applied;

        public Company Company => Filter.Company;

        public bool ShowCompanyInfo => Company != null;

        public bool CompanyHasDescription => !string.IsNullOrWhiteSpace(Company?.Description);

        public bool ShowMore
        {
            get => showMore;
            private set
            {
                showMore = value;
                OnPropertyChanged();
            }
        }

        public string Title => Company?.Name ?? "Resultado de Búsqueda";

        public ICommand BackCommand => new Command(async () => await NavigationService.PopAsync());

        public ICommand LoadMoreCommand => new Command(async () => await Search(page + 1));

        public ICommand SelectTabCommand => new Command<string>(async tab => await SelectTab(tab));

        public ICommand SaveSearchCommand => new Command(async () => await SaveSearch());

        public ICommand AddToFavoritesCommand => new Command<SearchResult>(async result => await AddToFavorites(result));

        public ICommand ShareCommand => new Command<SearchResult>(async result => await adService.ShareAdvertisement(result.Name, result.UrlId));

        public ICommand ShowMoreCommand => new Command(() => ShowMore = !ShowMore);

        /// <summary>
        /// The filter page receives the page-0 answer, whose area and level options Search has
        /// already marked from the current filter. Its choice comes back through OnFilterChosen.
        /// </summary>
        public ICommand FilterCommand => new Command(async () =>
            await NavigationService.NavigateToWithResultAsync<SearchFilterViewModel, SearchFilter>(OnFilterChosen, SearchResults));

        /// <summary>
        /// The order page receives the current order so that it can check it; its answer comes back
        /// through OnOrderChosen.
        /// </summary>
        public ICommand OrderByCommand => new Command(async () =>
            await NavigationService.NavigateToWithResultAsync<SearchOrderFilterViewModel, string>(OnOrderChosen, Filter.Order));

        public SearchResultViewModel(ISearchService searchService, IFavouritesService favouritesService, IAdService adService)
        {
            this.searchService = searchService;
            this.favouritesService = favouritesService;
            this.adService = adService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // The argument kinds are tested in this order; any other value, including null, keeps
            // the default empty filter.
            if (navigationData is DBSearch dbSearch)
            {
                Filter = new SearchFilter { TextFilter = dbSearch.SearchWord };
                // A DBSearch with a blank word still runs a search, but saving stays disabled.
                CanSaveSearch = !string.IsNullOrWhiteSpace(dbSearch.SearchWord);
                if (CanSaveSearch)
                {
                    // Only an exact match on the word counts, so IsFavorite shows the saved state
                    // when the page opens.
                    savedSearch = (await DataBase.Instance.GetSearchFavorites()).FirstOrDefault(x => x.SearchWord == dbSearch.SearchWord);
                    IsFavorite = savedSearch != null;
                }
            }
            else if (navigationData is SearchFilter searchFilter)
            {
                Filter = searchFilter;
            }
            else if (navigationData is PushNotificationFilterDTO pushData)
            {
                // A push carries only dates and areas, so every other filter field keeps its
                // default.
                Filter = new SearchFilter { Dates = pushData.Dates, Area = pushData.Areas };
            }

            // This runs after every branch, so a word carried inside a passed SearchFilter also
            // shows as SearchText.
            SearchText = Filter.TextFilter;
            await Search(0);
            await base.InitializeAsync(navigationData);
        }

        /// <summary>
        /// Page 0 replaces the list, a later page adds to it.
        /// </summary>
        private async Task Search(int page)
        {
            // A call that arrives while another load runs is dropped, not queued.
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                var search = await searchService.CustomSearch(Filter, page);
                if (search == null)
                {
                    // A null answer stops paging and leaves the current list as it was.
                    ItemThreshold = -1;
                    return;
                }

                // Both lists are read again for every page, so ads seen or saved since the
                // previous load are marked too.
                var seenAds = (await DataBase.Instance.GetSeenAdsAsync()).Select(x => x.UrlId).ToList();
                var favourites = (await DataBase.Instance.GetDBSearchResultsAsync()).Select(x => x.UrlId).ToList();
                foreach (var result in search.SearchResults)
                {
                    // Seen stays true if the server already reported it, while IsFavorite comes
                    // only from the local list.
                    result.Seen = result.Seen || seenAds.Contains(result.UrlId);
                    result.IsFavorite = favourites.Contains(result.UrlId);
                    result.TimeSincePublication = GetTimeSincePublication(result.PublicationDate);
                }

                if (page == 0)
                {
                    // The options chosen in the current filter are marked only on page 0, because
                    // only that answer is handed to the filter page.
                    MarkSelected(search.ResultFilters.Areas.Values, Filter.Area);
                    MarkSelected(search.ResultFilters.Levels.Values, Filter.Level);
                    // SearchResults is replaced only on page 0, so its AdAmount remains the total
                    // while later pages are appended.
                    SearchResults = search;
                    Results = new ObservableCollection<SearchResult>(search.SearchResults);
                }
                else
                {
                    foreach (var result in search.SearchResults)
                    {
                        Results.Add(result);
                    }
                }

                this.page = page;
                // Example: AdAmount "57" with pages of 20 gives threshold 1 after pages 0 and 1
                // (40 shown) and -1 once 57 are shown. An unparsable amount gives a total of 0 and
                // stops paging at once.
                int.TryParse(SearchResults.AdAmount, out var total);
                ItemThreshold = search.SearchResults.Count > 0 && Results.Count < total ? 1 : -1;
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

        /// <summary>
        /// The filter holds a comma-separated list of slugs.
        /// </summary>
        private static void MarkSelected(IEnumerable<FilterOption> options, string slugs)
        {
            // Null counts as no selection. Each slug is matched exactly, so "a,b" checks a and b,
            // while "a, b" would not match b because of the space. Options are only ever set to
            // selected here, never cleared.
            var selected = (slugs ?? string.Empty).Split(',');
            foreach (var option in options.Where(o => selected.Contains(o.Slug)))
            {
                option.IsSelected = true;
            }
        }

        private static string GetTimeSincePublication(DateTime publicationDate)
        {
            // The day count is truncated: 1.9 days gives 1 and "hace 1 día". Anything under a day,
            // and a date in the future (negative), gives "Publicado hoy".
            int days = (int)(DateTime.Now - publicationDate).TotalDays;
            if (days < 1)
                return "Publicado hoy";
            return days == 1 ? "Publicado hace 1 día" : $"Publicado hace {days} días";
        }

        /// <summary>
        /// Tabs: "0" all, "1" new, "2" seen, "3" applied.
        /// </summary>
        private async Task SelectTab(string tab)
        {
            // Any number other than New, Seen or Applied clears all three flags, which is the All
            // view.
            var selected = (SearchResultGeneralFilterEnum)int.Parse(tab);
            Filter.New = selected == SearchResultGeneralFilterEnum.New;
            Filter.Seen = selected == SearchResultGeneralFilterEnum.Seen;
            Filter.Applied = selected == SearchResultGeneralFilterEnum.Applied;
            // Filter is still the same object, so its change and AllSelected are raised by hand
            // for the tab bindings.
            RaisePropertyChanged(nameof(Filter), nameof(AllSelected));
            await Search(0);
        }

        /// <summary>
        /// Saves the word as a saved search, or turns a saved one back into a recent one.
        /// </summary>
        private async Task SaveSearch()
        {
            // Reuses the record that was found or saved earlier, so repeated taps act on one
            // record; the first tap for a new word creates it from SearchText.
            savedSearch = savedSearch ?? new DBSearch { SearchWord = SearchText };
            // Flips the shown state: a saved favourite becomes a plain recent search and the other
            // way round. The date is refreshed in both cases.
            savedSearch.IsFavorite = !IsFavorite;
            savedSearch.Date = DateTimeOffset.Now;
            await DataBase.Instance.SaveSearchItemAsync(savedSearch);
            IsFavorite = savedSearch.IsFavorite;
        }

        private async Task AddToFavorites(SearchResult result)
        {
            // The item is flipped first, so its shown state changes before the service call; a
            // fresh DBSearchResult copy of the ad is then saved or deleted.
            result.IsFavorite = !result.IsFavorite;
            var favourite = new DBSearchResult
            {
                UrlId = result.UrlId,
                Name = result.Name,
                Company = result.CompanyFullName,
                IconUrl = result.IconUrl,
                Description = result.Description,
                PublicationDate = result.PublicationDate,
                TimeSincePublication = result.TimeSincePublication
            };

            if (result.IsFavorite)
                await favouritesService.SaveFavourite(favourite);
            else
                await favouritesService.DeleteFavourite(favourite);
        }

        /// <summary>
        /// The detail marks the ad seen; an application made there marks it applied here.
        /// </summary>
        private async void OpenResult(SearchResult result)
        {
            if (result == null)
                return;

            // Marked seen locally before navigating, so the list shows it at once.
            result.Seen = true;
            await NavigationService.NavigateToWithResultAsync<OpportunityDetailViewModel, bool>(applied =>
            {
                // Applied only goes from false to true, so a false answer from the detail keeps an
                // earlier application.
                result.Applied = result.Applied || applied;
            }, result);
        }

        private async void OnFilterChosen(SearchFilter chosen)
        {
            // Only area, level and salary come from the filter page; the word, company, tab flags
            // and order stay as they were.
            Filter.Area = chosen.Area;
            Filter.Level = chosen.Level;
            Filter.Salary = chosen.Salary;
            await Search(0);
        }

        private async void OnOrderChosen(string order)
        {
            // Choosing the order that is already active skips the reload; this includes a null
            // answer when no order was set.
            if (order == Filter.Order)
                return;

            Filter.Order = order;
            await Search(0);
        }
    }
}
