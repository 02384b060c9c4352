/*
 * Lists the signed-in user's job applications and opens the detail of the one the user picks.
 * InitializeAsync awaits GetApplications, which fetches the applications, caches them in
 * DataBase.Instance and puts them in Results. The busy flag starts true and is cleared after the
 * load, so the empty-state flag ThereAreNoApplications only turns true once loading has ended with
 * nothing to show. Setting SelectedResult starts navigation to OpportunityDetailViewModel with the
 * chosen item's UrlId.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraRo.DAL;
using FenraRo.Exceptions;
using FenraRo.Helpers;
using FenraRo.Models;
using FenraRo.Models.Enums;
using FenraRo.Resources;
using FenraRo.Services;
using FenraRo.ViewModels.Base;
using FenraRo.Views;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    public class MyApplicationsViewModel : ViewModelBase
    {
        private readonly IApplicationService applicationService;
        /// <summary>
        /// This class keeps its own busy flag, which starts true from the constructor.
        /// </summary>
        private bool isBusy;
        private JobApplication _selectedResult;
        private ObservableCollection<JobApplication> results;

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value) return;

                isBusy = value;
                // ThereAreNoApplications depends on IsBusy, so it is raised again on every change.
                OnPropertyChanged(nameof(ThereAreNoApplications));
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public JobApplication SelectedResult
        {
            get => _selectedResult;
            set
            {
                if (Equals(_selectedResult, value)) return;
                // Navigation starts before PropertyChanged is raised. Null does nothing, and the
                // selection is not reset afterwards, so assigning the same item again is stopped
                // by the Equals check above.
                _selectedResult = value;
                //Si selecciono un resultado voy a al detalle del aviso
                OnSelectedResultChanged();
                OnPropertyChanged(nameof(SelectedResult));
            }
        }

        public ObservableCollection<JobApplication> Results
        {
            get => results;
            set
            {
                if (Equals(results, value)) return;
                results = value;
                // Both derived flags read Results, so each is raised again together with it.
                OnPropertyChanged(nameof(ThereAreApplications));
                OnPropertyChanged(nameof(ThereAreNoApplications));
                OnPropertyChanged(nameof(Results));

            }
        }

        public bool ThereAreNoApplications
        {
            get
            {
                // Example: while busy with no results this is false. After a load that returns
                // zero items, it becomes true.
                return !IsBusy && !ThereAreApplications;
            }
        }

        public bool ThereAreApplications
        {
            get
            {
                return Results != null && Results.Any();
            }
        }

        public ICommand BackCommand
        {
            get
            {
                return new Command(() => {
                    NavigationService.PopAsync(true);
                });
            }
        }


        public MyApplicationsViewModel(IApplicationService applicationService)
        {
            // Starting busy keeps ThereAreNoApplications false until the first load finishes.
            IsBusy = true;
            this.applicationService = applicationService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            await GetApplications();
            await base.InitializeAsync(navigationData);
        }

        /// <summary>
        /// This is async void, so the setter does not wait for the navigation. Only UrlId is copied
        /// into the SearchResult that the detail page reads.
        /// </summary>
        public async void OnSelectedResultChanged()
        {
            if (SelectedResult != null)
            {
                SearchResult searchResult = new SearchResult
                {
                    UrlId = SelectedResult.UrlId
                };
                await NavigationService.NavigateToAsync<OpportunityDetailViewModel>(searchResult, false);
            }
        }

        public async Task GetApplications()
        {
            try
            {
                var applications = await applicationService.GetApplications();
                // Applications are cached before Results is set. If either call throws, Results
                // keeps its previous value (null on the first load) and an alert is shown.
                await DataBase.Instance.AddApplications(applications);
                Results = new ObservableCollection<JobApplication>(applications);
            }
            catch (NotConnectedException)
            {
                await DialogService.ShowAlertAsync("Comprueba tu conexión a la red y vuelva a intentarlo", "Sin conexión", "Entendido");
            }
            catch (RequestProviderException ex)
            {
                // The remaining catches all show the exception message with the same title and
                // button.
                await DialogService.ShowAlertAsync(ex.Message, "Error", "OK");
            }
            catch (BusinessLogicException ex)
            {
                await DialogService.ShowAlertAsync(ex.Message, "Error", "OK");
            }
            catch (Exception ex)
            {
                await DialogService.ShowAlertAsync(ex.Message, "Error", "OK");
            }
            finally
            {
                // Clearing the flag here lets ThereAreNoApplications become true after a failed or
                // empty load.
                IsBusy = false;
            }
        }

    }
}
