/*
 * Code-behind for the notifications page: it passes the page's appearance to its view model and
 * turns a tapped list item into navigation for that notification, then clears the selection so it
 * can be tapped again.
 */
using FenraRo.Models.Notification;
using FenraRo.ViewModels.Notifications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsView : ContentPage
    {
        public NotificationsView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            (BindingContext as NotificationsViewModel).OnAppearing();

            base.OnAppearing();
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises this event again with a null item, and this check
            // stops that second pass.
            if (e.SelectedItem == null)
                return;

            (BindingContext as NotificationsViewModel).HandleNotificationOpenedNavigation((Notification)e.SelectedItem);

            (sender as ListView).SelectedItem = null;
        }
    }
}
