/*
 * Code-behind page that only loads its layout from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace FenraRo.Views
{
    public partial class ForgotPasswordView : ContentPage
    {
        public ForgotPasswordView()
        {
            // Must run before any named XAML control is accessed.
            InitializeComponent();
        }
    }
}
