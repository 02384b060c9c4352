using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace FenraRo.Views
{
    public partial class SearchView : ContentPage
    {
        public SearchView()
        {
            // Builds the page (SearchView.Layout.cs); x:Name searchView references resolve only after this.
            InitializeComponent();
        }
    }
}
