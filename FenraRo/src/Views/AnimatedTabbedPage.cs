using Xamarin.Forms;

namespace FenraRo.Views
{
    /// <summary>
    /// A TabbedPage whose tab colours follow the application resources under the keys
    /// SelectedTabColor and UnselectedTabColor, so they can change while it shows.
    /// </summary>
    public class AnimatedTabbedPage : TabbedPage
    {
        public new const string SelectedTabColor = nameof(SelectedTabColor);
        public new const string UnselectedTabColor = nameof(UnselectedTabColor);

        public AnimatedTabbedPage()
        {
            SetDynamicResource(SelectedTabColorProperty, SelectedTabColor);
            SetDynamicResource(UnselectedTabColorProperty, UnselectedTabColor);
        }
    }
}
