/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from its XAML at build time.
 */
using FenraRo.ViewModels.News;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views.News
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsDetailView : ContentPage
    {
        public NewsDetailView()
        {
            // Builds the XAML-defined controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
