/*
 * Thin wrappers that pass alerts, confirmations and the loading indicator straight to the shared
 * UserDialogs.Instance, with no state of their own.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace FenraRo.Services.Dialog
{
    /// <summary>
    /// Alerts, confirms and the loading indicator through Acr.UserDialogs.
    /// </summary>
    public class DialogService : IDialogService
    {
        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
            return UserDialogs.Instance.AlertAsync(message, title, buttonLabel);
        }

        public Task<bool> ShowConfirmAlertAsync(string message, string title, string okButtonLabel, string canelButtonLabel)
        {
            // The task resolves to true when the OK button is chosen and to false for the cancel
            // button.
            return UserDialogs.Instance.ConfirmAsync(message, title, okButtonLabel, canelButtonLabel);
        }

        public void ShowLoading(string title = null)
        {
            UserDialogs.Instance.ShowLoading(title);
        }

        public void HideLoading()
        {
            UserDialogs.Instance.HideLoading();
        }
    }
}
