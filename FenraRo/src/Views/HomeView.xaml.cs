/*
 * Xamarin.Forms page whose constructor builds its controls from the paired XAML markup.
 */
using Xamarin.Forms;

namespace FenraRo.Views
{
    public partial class HomeView : ContentPage
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
