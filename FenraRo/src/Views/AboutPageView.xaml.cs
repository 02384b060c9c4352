/*
 * Code-behind for a XAML page compiled at build time; its constructor loads the page's markup.
 */
using Xamarin.Forms.Xaml;

namespace FenraRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPageView
    {
        public AboutPageView()
        {
            InitializeComponent();
        }
    }
}
