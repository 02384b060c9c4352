/*
 * Page code-behind that loads its XAML layout and, each time the page disappears, calls GoBack on
 * its bound filter view model.
 */
using Xamarin.Forms;
using FenraRo.ViewModels;

namespace FenraRo.Views
{
	public partial class SearchOrderFilterView : ContentPage
	{
		public SearchOrderFilterView ()
		{
			InitializeComponent ();
		}

        protected override void OnDisappearing()
        {
            var context = (BindingContext as SearchOrderFilterViewModel);
            context.GoBack();
            base.OnDisappearing();
        }
    }
}
