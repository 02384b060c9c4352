/*
 * Lets the user apply to one job posting, received as navigation data, and enables the apply
 * button only once a currency is chosen and the salary is positive. InitializeAsync stores the
 * posting in SelectedResult. ApplyCommand then runs ApplyForJob, which calls the application
 * service with the posting's UrlId. On success it records the ad in the local database, confirms
 * with a dialog and sends an analytics event. Every failure path ends in an alert dialog, and
 * IsBusy brackets the whole attempt.
 */
using FenraRo.DAL;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenraRo.Models;
using FenraRo.Exceptions;
using System.Windows.Input;
using Xamarin.Forms;
using FenraRo.Services;
using FenraRo.DependencyServices;
using FenraRo.ViewModels.Base;
using System;
using System.Collections.ObjectModel;

namespace FenraRo.ViewModels
{
    public class ApplyForJobViewModel : ViewModelBase
    {
        private readonly IApplicationService applicationService;
        private readonly IAnalyticsTracker analyticsTracker;
        SearchResult selectedResult;
        bool showMessage = true;
        public bool ShowMessage
        {
            get => showMessage;
            set
            {
                if (showMessage == value)
                    return;
                showMessage = value;
                OnPropertyChanged(nameof(ShowMessage));
            }
        }
        public SearchResult SelectedResult
        {
            get => selectedResult;
            set
            {
                if (Equals(selectedResult, value))
                    return;

                selectedResult = value;
                OnPropertyChanged(nameof(SelectedResult));
            }
        }
        /// <summary>
        /// Recomputed on each read, and refreshed by the Salary and CurrencyPicker setters. With
        /// currency "Dolares" and salary 0 it is false; with salary 1500 it is true. A blank or
        /// whitespace currency gives false whatever the salary.
        /// </summary>
        public bool EnableButton => !string.IsNullOrWhiteSpace(CurrencyPicker) && Salary > 0;
        double salary;
        public double Salary
        {
            get => salary;
            set
            {
                if (salary == value)
                    return;

                salary = value;
                // EnableButton has no setter of its own, so this notice is what refreshes the
                // button when the salary changes.
                OnPropertyChanged(nameof(EnableButton));
                OnPropertyChanged(nameof(Salary));
            }
        }
        /// <summary>
        /// These are the picker options. CurrencyPicker holds the chosen entry's text, and
        /// EnableButton checks only that it is not blank.
        /// </summary>
        private IList<string> currency = new ObservableCollection<string>() { "Pesos Uruguayos", "Dolares" };
        public IList<string> Currency
        {
            get => currency;
            set
            {
                if (Equals(currency, value))
                    return;

                currency = value;
                OnPropertyChanged(nameof(Currency));
            }
        }
        string currencyPicker;
        public string CurrencyPicker
        {
            get => currencyPicker;
            set
            {
                if (string.Equals(currencyPicker, value))
                    return;

                currencyPicker = value;
                OnPropertyChanged(nameof(EnableButton));
                OnPropertyChanged(nameof(CurrencyPicker));
            }
        }

        /// <summary>
        /// Both commands are expression-bodied, so each read of the property builds a new Command
        /// instance.
        /// </summary>
        public ICommand BackCommand => new Command(() => NavigationService.PopAsync(false));
        public ICommand ApplyCommand => new Command(async () => await ApplyForJob());

        public ApplyForJobViewModel(IApplicationService applicationService)
        {
            this.applicationService = applicationService;
            // The tracker is resolved through the Xamarin.Forms DependencyService at construction
            // rather than passed in. A platform implementation has to be registered before this
            // view model is created.
            analyticsTracker = DependencyService.Get<IAnalyticsTracker>();
        }
        public override Task InitializeAsync(object navigationData)
        {
            // A null argument leaves any earlier SelectedResult in place. Non-null data must be a
            // SearchResult, or the cast throws InvalidCastException.
            if (navigationData != null)
            {
                SelectedResult = (SearchResult)navigationData;
            }
            return base.InitializeAsync(navigationData);
        }
        public async Task ApplyForJob()
        {
            try
            {
                IsBusy = true;
                // The three fields are copied into locals before any await, so the analytics data
                // matches the posting at the moment the attempt started. If SelectedResult is
                // null, this line throws and the final catch shows the exception message.
                var adId = SelectedResult.UrlId;
                var area = SelectedResult.Areas;
                var level = SelectedResult.Level;
                // Only the ad id is sent. In this class, Salary and CurrencyPicker affect nothing
                // beyond EnableButton. A false result leads to the try-later dialog below.
                var applicationDone = await applicationService.ApplyToJob(adId);
                if (applicationDone)
                {
                    // The ad is saved locally only after the service reports success. If this save
                    // throws, the success alert and the analytics event are both skipped, and the
                    // final catch reports the error.
                    await DataBase.Instance.SaveAppliedAdAsync(adId);
                    await DialogService.ShowAlertAsync("Postulación realizada con éxito", "Postulado", "OK");
                    var data = new Dictionary<string, string>
                    {
                        {"AdId", adId},
                        {"Area", area},
                        {"PositionLevel", level}
                    };

                    // Sent only after the success alert's task completes, keyed by ad id, area and
                    // position level.
                    analyticsTracker.SendEvent("JobApplication", data);
                }
                else
                {
                    await DialogService.ShowAlertAsync("La postulación no se pudo realizar. Por favor intente más tarde", "Error", "OK");
                }
            }
            catch (NotConnectedException e)
            {
                // The specific exception types are tested before the final Exception clause, which
                // takes whatever remains. NotConnectedException shows a fixed message instead of
                // its own.
                await DialogService.ShowAlertAsync("Comprueba tu conexión a la red y vuelva a intentarlo", "Sin conexión",
                                                    "Entendido");
            }
            catch (RequestProviderException e)
            {
                await DialogService.ShowAlertAsync(e.Message, "Error", "OK");
            }
            catch (BusinessLogicException e)
            {
                await DialogService.ShowAlertAsync(e.Message, "Error", "OK");
            }
            catch (Exception e)
            {
                await DialogService.ShowAlertAsync(e.Message, "Error", "OK");
            }
            finally
            {
                // Runs on every outcome, so a failure does not leave the page marked busy.
                IsBusy = false;
            }
        }
    }
}
