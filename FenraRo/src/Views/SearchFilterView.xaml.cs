/*
 * Xamarin.Forms page whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchFilterView : ContentPage
    {
        public SearchFilterView()
        {
            // Builds the controls declared in that XAML.
            InitializeComponent();
        }
    }
}
