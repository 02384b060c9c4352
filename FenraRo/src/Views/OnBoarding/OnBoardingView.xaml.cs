/*
 * Code-behind for an onboarding page that loads its compiled XAML and clears list and collection
 * selections right after each selection event.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views.OnBoarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnBoardingView : ContentPage
    {
        public OnBoardingView()
        {
            InitializeComponent();
        }

        void ItemSelected(object sender, EventArgs e)
        {
            var listView = sender as ListView;
            // Clearing the selection removes the highlight and lets the same row be tapped again.
            listView.SelectedItem = null;
        }

        void CollectionViewItemSelected(object sender, EventArgs e)
        {
            var collectionView = sender as CollectionView;
            collectionView.SelectedItem = null;
        }
    }
}
