// Stand-in for Acr.UserDialogs: alert, confirm and loading shown on the device screen (Console.Out).
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        private TaskCompletionSource<bool> pendingConfirm;

        public static UserDialogs Instance { get; } = new UserDialogs();

        /// <summary>The confirm waiting for the device's yes/no, as shown; null when none.</summary>
        public string PendingConfirm { get; private set; }

        /// <summary>The loading indicator's title while it shows ("" without a title); null when hidden.</summary>
        public string Loading { get; private set; }

        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            // An alert completes as soon as it is shown.
            Console.Out.WriteLine($"ALERT {title}: {message}");
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            PendingConfirm = $"CONFIRM {title}: {message} [yes/no]";
            Console.Out.WriteLine(PendingConfirm);
            pendingConfirm = new TaskCompletionSource<bool>();
            return pendingConfirm.Task;
        }

        /// <summary>The device's answer to the pending confirm; false when none is pending.</summary>
        public bool Answer(bool yes)
        {
            var confirm = pendingConfirm;
            if (confirm == null)
                return false;
            pendingConfirm = null;
            PendingConfirm = null;
            confirm.SetResult(yes);
            return true;
        }

        public void ShowLoading(string title = null)
        {
            Loading = title ?? "";
        }

        public void HideLoading()
        {
            Loading = null;
        }
    }
}
