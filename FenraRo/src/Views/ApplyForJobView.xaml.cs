/*
 * Code-behind for a Xamarin.Forms page compiled from XAML, adding no behaviour beyond loading its
 * markup.
 */
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyForJobView : Xamarin.Forms.ContentPage
    {
        public ApplyForJobView()
        {
            // Builds the XAML-declared controls; without it the page shows nothing.
            InitializeComponent();
        }
    }
}
