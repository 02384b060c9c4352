/*
 * A popup page whose content comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace FenraRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsView : PopupPage
    {
        public TermsAndConditionsView()
        {
            // Loads the XAML-declared controls; without this call the popup stays empty.
            InitializeComponent();
        }
    }
}
