/*
 * Code-behind for a compiled-XAML page whose constructor only loads the markup and adds no logic
 * of its own.
 */
using FenraRo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenraRo.ViewModels.Base;
using FenraRo.ViewModels;

namespace FenraRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenBrowserView : ContentPage
    {
        public OpenBrowserView()
        {
            InitializeComponent();
        }
    }
}
