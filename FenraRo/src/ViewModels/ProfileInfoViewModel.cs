/*
 * Loads the postulant stored in the local database when the page initializes and exposes it for
 * binding, together with commands to go back or open the password-change page outside the app.
 */
using System;
using System.Windows.Input;
using FenraRo.DAL;
using FenraRo.Models;
using FenraRo.ViewModels.Base;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    public class ProfileInfoViewModel : ViewModelBase
    {
        private Postulant postulant;
        public Postulant Postulant 
        {
            get => postulant;
            set
            {
                if (Equals(postulant, value)) return;
                postulant = value;
                OnPropertyChanged(nameof(Postulant));
            }
        }


        public ICommand ChangePasswordCommand
        {
            get
            {
                return new Command(() => {
                    // Opens the password-change page in the system browser through Device.OpenUri.
                    Device.OpenUri(new Uri("https://jobs.example/home/login"));
                });
            }
        }

        public ICommand BackCommand
        {
            get
            {
                return new Command(() => {
                    NavigationService.PopAsync(false);
                });
            }
        }

        public ProfileInfoViewModel() { }

        public override async System.Threading.Tasks.Task InitializeAsync(object navigationData)
        {
            try
            {
                // If this read throws, the alert is shown, base initialization is skipped and
                // Postulant keeps its previous value.
                Postulant = await DataBase.Instance.GetDBPostulant();
                await base.InitializeAsync(navigationData);
            }
            catch (Exception ex)
            {
                await DialogService.ShowAlertAsync($"Test mode: {ex.Message}", "Error", "OK");
            }
        }

    }
}
