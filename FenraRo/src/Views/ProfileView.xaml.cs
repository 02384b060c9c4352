/*
 * Builds the XAML-defined page and notifies its ProfileViewModel each time the page appears.
 */
using FenraRo.ViewModels;
using FenraRo.ViewModels.Base;
using Xamarin.Forms;

namespace FenraRo.Views
{
    public partial class ProfileView : ContentPage
    {
        public ProfileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// BindingContext must already be a ProfileViewModel, or the cast throws.
        /// </summary>
        protected override void OnAppearing()
        {
            ((ProfileViewModel)BindingContext).OnAppearing();
            base.OnAppearing();
        }
    }
}
