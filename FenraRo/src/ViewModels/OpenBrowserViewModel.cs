/*
 * Opens a URL passed as string navigation data in the browser and then pops its own page; any
 * exception is shown as an alert.
 */
using FenraRo.ViewModels.Base;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    public class OpenBrowserViewModel : ViewModelBase
    {
        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                // Non-string data skips the browser and only reaches the base initialization,
                // which runs in both cases.
                if (navigationData != null && navigationData is string)
                {
                    await Browser.OpenAsync(navigationData as string);
                    await NavigationService.PopAsync(false);
                }
                await base.InitializeAsync(navigationData);
            }
            catch (Exception ex)
            {
                await DialogService.ShowAlertAsync($"Test mode: {ex.Message}", "Error", "OK");
            }
        }
    }
}
