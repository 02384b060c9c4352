/*
 * Exposes a fixed sign-up page address for the view to bind to, plus a back command that pops the
 * current page through the navigation service.
 */
using System.Windows.Input;
using FenraRo.ViewModels.Base;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    public class SignUpViewModel : ViewModelBase
    {
        /// <summary>
        /// The setter raises a change only when the new address differs by ordinal comparison.
        /// </summary>
        private string url = "https://trabajo.example/registro/";

        public string Url
        {
            get => url;
            set
            {
                if (string.Equals(url, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                url = value;
                RaisePropertyChanged(() => Url);
            }
        }

        public ICommand BackCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The task from PopAsync is not awaited, so the command returns before the pop
                    // completes.
                    NavigationService.PopAsync(false);
                });
            }
        }
    }
}
