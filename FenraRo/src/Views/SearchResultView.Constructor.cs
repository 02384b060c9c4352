/*
 * Builds the search result page from its compiled XAML, then hides the back button and navigation
 * bar when a NavigationPage shows it.
 */
using FenraRo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchResultView : ContentPage
    {
        public SearchResultView()
        {
            // Runs first so the elements declared in the XAML exist before any later code uses
            // them.
            InitializeComponent();

            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
