/*
 * Page for choosing an area; leaving it calls the view model's GoBack, and list selections are
 * cleared at once.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FenraRo.ViewModels;

namespace FenraRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AreaSelectionView : ContentPage
    {
        public AreaSelectionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// BindingContext must be an AreaSelectionViewModel, or the call throws.
        /// </summary>
        protected override void OnDisappearing()
        {
            (BindingContext as AreaSelectionViewModel).GoBack();

            base.OnDisappearing();
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var listView = sender as ListView;

            // Clearing the selection lets the same row be tapped again.
            listView.SelectedItem = null;
        }
    }
}
