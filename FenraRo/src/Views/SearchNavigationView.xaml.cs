/*
 * Xamarin.Forms page whose constructor only loads its XAML-defined layout.
 */
using Xamarin.Forms;

namespace FenraRo.Views {
    public partial class SearchNavigationView : ContentPage {
        public SearchNavigationView() {
            InitializeComponent();
        }
    }
}
