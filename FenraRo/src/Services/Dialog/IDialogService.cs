/*
 * Abstracts user dialogs: awaitable alerts, a confirm prompt whose bool reports the user's choice,
 * and a loading indicator with separate show and hide calls.
 */
using System.Threading.Tasks;

namespace FenraRo.Services.Dialog
{
    public interface IDialogService
	{
        Task ShowAlertAsync(string message, string title, string buttonLabel);

        Task<bool> ShowConfirmAlertAsync(string message,
                                         string title,
                                         string okButtonLabel,
                                         string canelButtonLabel);

        void ShowLoading(string title = null);

        void HideLoading();
	}
}
