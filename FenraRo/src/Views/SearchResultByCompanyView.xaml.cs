/*
 * Page code-behind whose collection view clears its own selection after every change, so the same
 * item can be tapped again.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchResultByCompanyView : ContentPage
    {
        public SearchResultByCompanyView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing SelectedItem raises SelectionChanged once more, rerunning this handler with
        /// nothing selected.
        /// </summary>
        void CollectionView_SelectionChanged(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            (sender as Xamarin.Forms.CollectionView).SelectedItem = null;
        }
    }
}
