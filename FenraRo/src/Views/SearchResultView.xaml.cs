using System;
using FFImageLoading.Svg.Forms;
using FenraRo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FenraRo.Views
{
    public partial class ResultItem : ContentPage
    {
        public ResultItem()
        {
            InitializeComponent(); 
        }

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
    }

    public partial class SearchResultView : ContentPage
    {
        private ContentPage searchResultpage;

        protected override void OnAppearing() => base.OnAppearing();
       
        /// <summary>
        /// Clearing the selection leaves no row highlighted and lets the same result be tapped
        /// again.
        /// </summary>
        void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e) => (sender as CollectionView).SelectedItem = null;

        /// <summary>
        /// A result's card: the StackLayout of SearchResultView.xaml, taken out of the page it
        /// loads in. That page, named searchResultpage there, follows this page's BindingContext,
        /// so the card's buttons reach this page's commands; the card keeps that page's names for
        /// its BindingContextChanged handler, which finds svgImage.
        /// </summary>
        class ResultItemTemplate
        {
            public SearchResultView root;

            public object LoadDataTemplate()
            {
                var holder = new ResultItem();
                var item = holder.Content;
                holder.Content = null;
                NameScope.SetNameScope(item, NameScope.GetNameScope(holder));
                holder.SetBinding(BindingContextProperty, new Binding("BindingContext", source: root));
                return item;
            }
        }
    }
}
