/*
 * Builds the app's bottom tab bar once, when the page is constructed, using the saved login flag.
 * Search, favorites and news tabs are always added. A notifications tab and a profile tab follow
 * for signed-in users, while guests get a login tab instead. Each time the selected tab changes,
 * the news list view model is re-initialized if that tab's navigation stack is showing the news
 * list.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FenraRo.Views.News;
using FenraRo.Views.Notifications;
using FenraRo.ViewModels.Notifications;

namespace FenraRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuTabbedView : TabbedPage
    {
        public MenuTabbedView()
        {
            InitializeComponent();

            // The login state is read once into a local, so all the tab choices below use this one
            // value.
            bool isLoggedIn = Helpers.Settings.IsLoggedIn;
            // Exploring is the inverse of the login flag, so a guest session is marked as
            // exploring.
            Helpers.Settings.Exploring = !Helpers.Settings.IsLoggedIn;

            var searchPage = new NavigationPage(new SearchView())
            {
                IconImageSource = "ic_search_nav_active.png"
            };

            Children.Add(searchPage);

            var favoritePage = new NavigationPage(new FavoritesView())
            {
                IconImageSource = "ic_favorites_nav_active.png"
            };

            Children.Add(favoritePage);

            var newsPage = new NavigationPage(new NewsListView())
            {
                IconImageSource = "ic_news_nav_active.png"
            };

            Children.Add(newsPage);

            // Signed-in users get five tabs, with notifications fourth and profile fifth, while
            // guests get four tabs ending with login.
            if (isLoggedIn)
            {
                var notificationsPage = new NavigationPage(new NotificationsView())
                {
                    IconImageSource = "ic_notifications_nav_active.png"
                };

                Children.Add(notificationsPage);
            }

            if (isLoggedIn == false)
            {
                var profilePage = new NavigationPage(new LoginView())
                {
                    IconImageSource = "ic_profile_nav_active.png"
                };

                Children.Add(profilePage);
            }
            else
            {
                var profilePage = new NavigationPage(new ProfileView())
                {
                    IconImageSource = "ic_profile_nav_active.png"
                };

                Children.Add(profilePage);
            }
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            if (CurrentPage is NavigationPage navigation)
            {
                // Only the page on top of the tab's navigation stack is checked, so this does not
                // run if another page has been pushed over the news list.
                if (navigation.CurrentPage is NewsListView view)
                {
                    ((ViewModels.Base.ViewModelBase)view.BindingContext).InitializeAsync(null);
                }
            }
        }
    }
}
