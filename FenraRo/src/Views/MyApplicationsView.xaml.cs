using System;
using FenraRo.ViewModels;
using Xamarin.Forms;

namespace FenraRo.Views
{
    public partial class MyApplicationsView : ContentPage
    {
        public MyApplicationsView()
        {
            // Builds the page from its XAML markup.
            InitializeComponent();
        }

        /// <summary>
        /// Clearing the selection removes the row highlight after a tap, so the same row can be
        /// tapped again.
        /// </summary>
        void ItemSelected(object sender, EventArgs args)
        {
            (sender as ListView).SelectedItem = null;
        }
    }
}
