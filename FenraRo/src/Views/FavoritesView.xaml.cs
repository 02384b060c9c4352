/*
 * Xamarin.Forms page code-behind that builds its XAML and clears every list selection at once.
 */
using Xamarin.Forms;

namespace FenraRo.Views
{
	public partial class FavoritesView : ContentPage
	{
		public FavoritesView ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// Setting SelectedItem back to null stops a tapped row from staying selected.
        /// </summary>
        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
			(sender as ListView).SelectedItem = null;
        }
    }
}
