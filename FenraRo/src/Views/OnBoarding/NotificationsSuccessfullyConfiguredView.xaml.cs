/*
 * Code-behind for a content page that only loads its XAML-defined layout.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views.OnBoarding
{
    public partial class NotificationsSuccessfullyConfiguredView : ContentPage
    {
        public NotificationsSuccessfullyConfiguredView()
        {
            InitializeComponent();
        }
    }
}
