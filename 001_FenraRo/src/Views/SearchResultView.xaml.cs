using System;
using FFImageLoading.Svg.Forms;
using FenraRo.ViewModels;
using Xamarin.Forms;

namespace FenraRo.Views
{
    public partial class SearchResultView : ContentPage
    {
        public SearchResultView()
        {
            InitializeComponent(); 
        }

        protected override void OnAppearing() => base.OnAppearing();
       
        void StackLayout_BindingContextChanged(object sender, EventArgs e)
        {
            try
            {
                var stackLayout = sender as StackLayout;
                var svgCachedImage = stackLayout.FindByName("svgImage") as SvgCachedImage;
                var response = stackLayout.BindingContext as Models.SearchResult;

                // Clear first so a reused row never shows the previous result's icon, even when
                // the new context is null.
                svgCachedImage.Source = null;

                if (response == null)
                    return;

                svgCachedImage.Source = response.IconUrl;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Clearing the selection leaves no row highlighted and lets the same result be tapped
        /// again.
        /// </summary>
        void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e) => (sender as CollectionView).SelectedItem = null;
    }
}
