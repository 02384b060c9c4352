/*
 * Loads the news feed, builds one tab per distinct tag plus an all-news tab, and shows the news
 * matching the selected tab. LoadNews fetches everything into allNews and rebuilds the tabs,
 * keeping the previous tab by title; SelectTab then marks that tab and fills News from allNews, so
 * switching tabs needs no new request. Choosing an item opens its detail page and clears the
 * selection.
 */
namespace FenraRo.ViewModels.News
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using FenraRo.Models;
    using FenraRo.Models.News;
    using FenraRo.Services.News;
    using FenraRo.ViewModels.Base;
    using Xamarin.Forms;

    /// <summary>
    /// The news of the feed under tag tabs: "Todas" and one tab per tag of the news.
    /// </summary>
    public class NewsListViewModel : ViewModelBase
    {
        private const string AllTab = "Todas";

        private readonly INewsListService newsListService;
        /// <summary>
        /// The full feed from the last successful load; News is built only from it.
        /// </summary>
        private IList<NewsDetails> allNews = new List<NewsDetails>();
        private TabsList<TagTab> tabsList = new TabsList<TagTab>();
        private ObservableCollection<NewsDetails> news;
        private NewsDetails selectedItem;
        private bool isRefreshing;

        public ObservableCollection<ITabModel> Tabs => tabsList.Tabs;

        public ObservableCollection<NewsDetails> News
        {
            get => news;
            private set
            {
                news = value;
                // HasNews is derived from News, so it is raised with it.
                RaisePropertyChanged(nameof(News), nameof(HasNews));
            }
        }

        public bool HasNews => News != null && News.Any();

        public NewsDetails SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                OnPropertyChanged();
                OpenNews(value);
            }
        }

        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                isRefreshing = value;
                OnPropertyChanged();
            }
        }

        public ICommand RefreshCommand => new Command(async () =>
        {
            await LoadNews();
            // LoadNews catches its own errors, so IsRefreshing is reset after a failed load too.
            IsRefreshing = false;
        });

        /// <summary>
        /// A tab and a bare tag string both end in SelectTab.
        /// </summary>
        public ICommand TabSelectedCommand => new Command<ITabModel>(tab => SelectTab(tab.Title));

        public ICommand TagSelectedCommand => new Command<string>(SelectTab);

        public NewsListViewModel(INewsListService newsListService)
        {
            this.newsListService = newsListService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            await LoadNews();
            await base.InitializeAsync(navigationData);
        }

        private async Task LoadNews()
        {
            try
            {
                IsBusy = true;
                // If the request or parsing throws, allNews and the tabs keep their previous
                // values.
                allNews = (await newsListService.GetNewsList(NewsListService.FeedUrl)).ToList();

                // The selected title is read before the tab list is replaced; with no tab selected
                // it is the all-news tab.
                var selected = tabsList.Content.FirstOrDefault(t => t.IsSelected)?.Title ?? AllTab;
                tabsList = new TabsList<TagTab>();
                tabsList.SetTabs(new[] { AllTab }.Concat(allNews.SelectMany(n => n.Tags).Distinct())
                    .Select(tag => new TagTab { Title = tag }));
                // Tabs reads from tabsList, which is now a new object, so bindings are told to
                // read it again.
                OnPropertyChanged(nameof(Tabs));
                // A tag gone after a refresh falls back to the all-news tab: "IT" selected before
                // and missing from the new feed gives "Todas".
                SelectTab(Tabs.Any(t => t.Title == selected) ? selected : AllTab);
            }
            catch (Exception exception)
            {
                await ShowGenericError(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void SelectTab(string tag)
        {
            foreach (var tab in Tabs)
            {
                tab.IsSelected = tab.Title == tag;
            }

            // A tag not among the tabs still filters News, with no tab marked. A new collection
            // each time raises both News and HasNews.
            News = new ObservableCollection<NewsDetails>(tag == AllTab
                ? allNews
                : allNews.Where(n => n.Tags.Contains(tag)));
        }

        private async void OpenNews(NewsDetails item)
        {
            if (item == null)
                return;

            await NavigationService.NavigateToAsync<NewsDetailViewModel>(item, true);
            // Clearing re-enters the setter with null, which OpenNews ignores, and lets the same
            // item be chosen again as a new value.
            SelectedItem = null;
        }

        public class TagTab : ITabModel
        {
            private string title;
            private bool isSelected;

            public string Title
            {
                get => title;
                set
                {
                    title = value;
                    // Raised on every set, even when the value is unchanged.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title)));
                }
            }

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
