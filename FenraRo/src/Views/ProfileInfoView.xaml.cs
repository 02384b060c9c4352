/*
 * Xamarin.Forms page whose content is built from its XAML markup.
 */
using Xamarin.Forms;

namespace FenraRo.Views
{
    public partial class ProfileInfoView : ContentPage
    {
        public ProfileInfoView()
        {
            // Loads the XAML-defined controls.
            InitializeComponent();
        }
    }
}
