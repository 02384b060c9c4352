/*
 * Backs the tabbed menu page with an empty view model; login navigates here once the user has
 * subscriptions and frequencies.
 */
using FenraRo.ViewModels.Base;
using FenraRo.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    public class MenuTabbedViewModel : ViewModelBase
    {
        public MenuTabbedViewModel()
        {
           
        }
    }
}
