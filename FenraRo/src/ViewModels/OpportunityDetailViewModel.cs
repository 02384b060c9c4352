/*
 * Shows one job ad, its related ads and an apply action, and reports to the page that opened it
 * whether the user applied. InitializeAsync starts LoadData, which turns the navigation data into
 * an ad id, loads the ad through GetAd and sends an AdSeen analytics event. GetAd also keeps up to
 * five related ads and reads the local Applied flag to enable the apply button. AppliedToAJob is
 * the shared result: ApplyForJob sets it, results from related detail pages are ORed into it, and
 * both back paths pass it to OnResultAction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraRo.DAL;
using FenraRo.DependencyServices;
using FenraRo.Exceptions;
using FenraRo.Helpers;
using FenraRo.Models;
using FenraRo.Services;
using FenraRo.Services.Ad;
using FenraRo.Utils;
using FenraRo.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    public class OpportunityDetailViewModel : ViewModelWithResult<bool>
    {
        #region services
        private readonly IAdService AdService;
        private readonly IApplicationService ApplicationService;
        /// <summary>
        /// Taken from the DependencyService in the constructor rather than passed in.
        /// </summary>
        private readonly IAnalyticsTracker analyticsTracker;
        #endregion services

        #region properties
        public RelatedAd SelectedAd { get; private set; } = new RelatedAd();
        /// <summary>
        /// GetAd replaces this with a List of at most five items, so after loading it is no longer
        /// an ObservableCollection.
        /// </summary>
        public IList<RelatedAd> RelatedOffers { get; private set; } = new ObservableCollection<RelatedAd>();
        public bool ShowDescription { get; private set; }
        public bool ShowRequirements { get; private set; }
        /// <summary>
        /// Comes from the local Applied flag in GetAd and turns false after a successful apply.
        /// </summary>
        public bool ApplyForJobEnabled { get; private set; }
        public SearchResult SelectedResult { get; private set; }
        /// <summary>
        /// Result reported to the caller. Once true, it stays true for this page.
        /// </summary>
        public bool AppliedToAJob { get; private set; }
        public Ad Ad { get; private set; }

        #endregion properties

        #region Commands
        public ICommand ApplyCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ApplyForJob();
                });
            }
        }

        public ICommand BackCommand
        {
            get
            {
                return new Command(() =>
                {
                    NavigationService.PopAsync(false);
                    // Reports the result right after starting the pop, which is not awaited.
                    OnResultAction?.Invoke(AppliedToAJob);
                });
            }
        }

        public ICommand ShowDescriptionCommand
        {
            get
            {
                return new Command(() =>
                {
                    ShowDescription = !ShowDescription;
                    // Auto-properties raise no notification of their own, so each toggle raises it
                    // here.
                    RaisePropertyChanged(nameof(ShowDescription));
                });
            }
        }
        public ICommand ShowRequirementsCommand
        {
            get
            {
                return new Command(() =>
                {
                    ShowRequirements = !ShowRequirements;
                    RaisePropertyChanged(nameof(ShowRequirements));
                });
            }
        }

        public ICommand SelectedAdChangedCommand
        {
            get
            {
                // The command parameter is the tapped RelatedAd.
                return new Command<RelatedAd>(this.SelectedAdChanged);
            }
        }

        public ICommand ShareCommand { get; private set; }
        #endregion Commands

        #region ctor
        public OpportunityDetailViewModel(IAdService adService, IApplicationService applicationService)
        {
            AdService = adService;
            ApplicationService = applicationService;
            analyticsTracker = DependencyService.Get<IAnalyticsTracker>();
            // Unlike the other commands, this one is built once here and kept.
            ShareCommand = new Command(async () => await ShareLink());
        }
        #endregion ctor

        #region methods
        public override async Task InitializeAsync(object navigationData)
        {
            await base.InitializeAsync(navigationData);
            // LoadData is not awaited, so initialization returns while the ad is still loading.
            // LoadData catches its own exceptions.
            LoadData(navigationData);

        }

        async Task LoadData(object navigationData)
        {
            try
            {
                IsBusy = true;
                // Null data does nothing. A SearchResult gives its UrlId and a string is the id
                // itself. Any other type leaves the id empty and ends in AdNotFound.
                if (navigationData != null)
                {
                    string adId = string.Empty;
                    if (navigationData is SearchResult)
                    {
                        SelectedResult = navigationData as SearchResult;
                        adId = SelectedResult.UrlId;
                    } 
                    else if (navigationData is string)
                    {
                        adId = navigationData as string;
                    }

                    if (adId != string.Empty)
                    {
                        await GetAd(adId);
                        // Only a loaded ad sends AdSeen. Ad stays null when the service returns
                        // none or the fetch throws first.
                        if (Ad != null)
                        {
                            var tags = new Dictionary<string, string>();
                            tags.Add("AdId", adId);
                            tags.Add("Area", Ad.PositionArea);
                            tags.Add("PositionLevel", Ad.PositionLevel);
                            tags.Add("IsLoggedIn", Settings.IsLoggedIn ? "Yes" : "No");
                            analyticsTracker.SendEvent("AdSeen", tags);
                        }
                    }
                    else
                    {
                        await AdNotFound();
                    }
                }
            }
            catch (Exception ex)
            {
                await DialogService.ShowAlertAsync($"Test mode: {ex.Message}", "Error", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task GetAd(string id)
        {
            try
            {
                // The stored postulant id is sent along with the ad id.
                Ad = await AdService.GetAdDetail(id, Settings.PostulantId);
                if (Ad != null)
                {
                    //related offers
                    RelatedOffers = await AdService.GetRelatedAds(Ad.AwId, Ad.AreaId, Ad.PositionId);
                    // Keeps the first five related ads. For example, eight returned gives five.
                    RelatedOffers = new List<RelatedAd>(RelatedOffers.ToList().Take(5));

                    // Saved as seen first and then read back. ApplyForJobEnabled is the negation
                    // of the stored Applied flag.
                    await DataBase.Instance.SaveSeenAdAsync(Ad.UrlId);
                    var dbAd = await DataBase.Instance.GetDbAdAsync(Ad.UrlId);
                    ApplyForJobEnabled = !dbAd.Applied;
                    RaisePropertyChanged(nameof(Ad), nameof(RelatedOffers), nameof(ApplyForJobEnabled));
                }
                else
                {
                    await AdNotFound();
                }
            }
            catch (NotConnectedException)
            {
                // Every failure path shows its own alert and then calls AdNotFound, which shows a
                // second alert and pops the page.
                await DialogService.ShowAlertAsync("Comprueba tu conexión a la red y vuelva a intentarlo", "Sin conexión", "Entendido");
                await AdNotFound();
            }
            catch (RequestProviderException ex)
            {
                await DialogService.ShowAlertAsync(ex.Message, "Error", "OK");
                await AdNotFound();
            }
            catch (BusinessLogicException ex)
            {
                await DialogService.ShowAlertAsync(ex.Message, "Error", "OK");
                await AdNotFound();
            }
            catch (Exception ex)
            {
                await DialogService.ShowAlertAsync(ex.Message, "Error", "OK");
                await AdNotFound();
            }
        }

        public async void SelectedAdChanged(RelatedAd relatedAd)
        {
            if (relatedAd != null && relatedAd.AreaId != string.Empty)
            {
                await NavigationService.NavigateToWithResultAsync<OpportunityDetailViewModel, bool>((appliedToAJob) => 
                {
                    // ORing keeps a true result, so an apply made on this page or on any related
                    // page opened from it stays reported.
                    AppliedToAJob = AppliedToAJob ||appliedToAJob;
                }, new SearchResult { UrlId = relatedAd.UrlId }, false);
            }
        }

        public async Task ApplyForJob()
        {
            try
            {
                // An ad with its own website opens it and returns before the exploring check. No
                // application call, local record, event or result flag follows.
                if (!string.IsNullOrEmpty(Ad.Website))
                {
                    await Browser.OpenAsync(Ad.Website);
                    return;
                }

                if (Settings.Exploring)
                {
                    await DialogService.ShowAlertAsync("Debes iniciar sesión para poder postularte", "", "OK");
                    return;
                }

                IsBusy = true;
                // Values for the analytics event are read before the network call.
                string adId = Ad.UrlId;
                string area = Ad.PositionArea;
                string level = Ad.PositionLevel;
                bool sucess = await ApplicationService.ApplyToJob(adId);

                // On success, this order follows: the result flag, the button state, the local
                // Applied record, the alert and then the JobApplication event.
                if (sucess)
                {
                    AppliedToAJob = true;
                    ApplyForJobEnabled = false;
                    RaisePropertyChanged(nameof(ApplyForJobEnabled));
                    await DataBase.Instance.SaveAppliedAdAsync(adId);
                    await DialogService.ShowAlertAsync("Postulación realizada con éxito", "Postulado", "OK");
                    var tags = new Dictionary<string, string>();
                    tags.Add("AdId", adId);
                    tags.Add("Area", area);
                    tags.Add("PositionLevel", level);
                    analyticsTracker.SendEvent("JobApplication", tags);
                }
                else
                {
                    await DialogService.ShowAlertAsync("La postulación no se pudo realizar. Por favor intente más tarde", "Error", "OK");
                }
            }
            catch (NotConnectedException)
            {
                await DialogService.ShowAlertAsync("Comprueba tu conexión a la red y vuelva a intentarlo", "Sin conexión", "Entendido");
            }
            catch (RequestProviderException ex)
            {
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
                IsBusy = false;
            }
        }

        /// <summary>
        /// Shared by LoadData and every failure path of GetAd. The alert is awaited before the page
        /// is popped.
        /// </summary>
        async Task AdNotFound()
        {
            await DialogService.ShowAlertAsync("El anuncio que desea ver no se ha encontrado", "Anuncio no encontrado", "OK");
            await NavigationService.PopAsync(false);
        }

        public override Task OnBackButtonPressed()
        {
            // The hardware back button reports the same result as BackCommand before the base
            // handling runs.
            OnResultAction?.Invoke(AppliedToAJob);
            return base.OnBackButtonPressed();
        }

        private async Task ShareLink()
        {
            // Nothing to share while the ad is loading or after it failed to load.
            if (Ad != null)
                await AdService.ShareAdvertisement(Ad.Title, Ad.UrlId);
        }
        #endregion methods

    }
}
