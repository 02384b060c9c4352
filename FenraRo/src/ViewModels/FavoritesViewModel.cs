/*
 * Shows the job postings saved in the local database and keeps that list in step with favourite
 * changes. GetFavorites loads Results at construction. It reloads whenever FavouritesService
 * publishes FAVOURITES_CHANGED through MessagingCenter. Picking an item sets SelectedResult, which
 * opens its detail page. Toggling an item off deletes it through the favourites service, and
 * sharing goes through the ad service.
 */
using FenraRo.DAL;
using FenraRo.Exceptions;
using FenraRo.Models;
using FenraRo.Services;
using FenraRo.Services.Ad;
using FenraRo.Services.Favourites;
using FenraRo.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    public class FavoritesViewModel : ViewModelBase
    {
        readonly IApplicationService applicationService;
        private readonly IFavouritesService favouritesService;
        private readonly IAdService adService;
        DBSearchResult selectedResult;
        public DBSearchResult SelectedResult
        {
            get => selectedResult;
            set
            {
                if (Equals(selectedResult, value))
                    return;

                selectedResult = value;
                // Navigation starts before the property notice is raised. Because the setter
                // returns early on an equal value, choosing the already-selected item again does
                // not navigate a second time.
                OnSelectedResultChanged();
                OnPropertyChanged(nameof(SelectedResult));
            }
        }
        /// <summary>
        /// True both when Results is null, as before the first load finishes, and when the loaded
        /// list is empty.
        /// </summary>
        public bool ThereAreNoFavorites => Results == null || !(Results.Any());
        IList<DBSearchResult> results;
        public IList<DBSearchResult> Results
        {
            get { return results; }
            set
            {
                if (Equals(results, value))
                    return;
                results = value;
                OnPropertyChanged(nameof(ThereAreNoFavorites));
                OnPropertyChanged(nameof(Results));
            }
        }
        public ICommand BackCommand => new Command(() => NavigationService.PopAsync(true));
        /// <summary>
        /// Built anew on each read, unlike ShareCommand, which is created once in the constructor
        /// and kept in a field.
        /// </summary>
        public ICommand AddToFavoritesCommand => new Command<DBSearchResult>(AddFavorite);

        ICommand shareCommand;
        public ICommand ShareCommand
        {
            get => shareCommand;
            private set
            {
                if (Equals(shareCommand, value))
                    return;
                shareCommand = value;
                OnPropertyChanged(nameof(ShareCommand));
            }
        }

        public FavoritesViewModel(IApplicationService applicationService, 
                                    IFavouritesService favouritesService,
                                        IAdService adService)
        {
            this.applicationService = applicationService;
            this.favouritesService = favouritesService;
            this.adService = adService;

            ShareCommand = new Command<DBSearchResult>(async (advertisement) => await ShareLink(advertisement));

            // The handler ignores the sender and reloads the whole list. GetFavorites is not
            // awaited here, so its errors surface only through its own dialogs.
            MessagingCenter.Subscribe<FavouritesService>(this, "FAVOURITES_CHANGED", t =>
            {
                GetFavorites();
            });

            // Also not awaited. The constructor returns while the load runs, so Results can be
            // null and ThereAreNoFavorites true until the query completes.
            GetFavorites();
        }
        /// <summary>
        /// async void, so the setter that calls it does not wait for navigation to finish.
        /// </summary>
        public async void OnSelectedResultChanged()
        {
            if (SelectedResult != null)
            {
                // The detail page receives a new SearchResult that carries only UrlId; no other
                // field of the stored row is passed.
                await NavigationService.NavigateToAsync<OpportunityDetailViewModel>(
                                            new SearchResult { UrlId = SelectedResult.UrlId }, false);
            }
        }
        async void AddFavorite(DBSearchResult searchResult)
        {
            try
            {
                // The flag is flipped in place first. If it was true, it becomes false and
                // triggers the deletion below. If it was false, it becomes true and this method
                // makes no further call.
                searchResult.IsFavorite = !searchResult.IsFavorite;

                if (!searchResult.IsFavorite)
                {
                    await favouritesService.DeleteFavourite(searchResult);
                }
            }
            catch (Exception e)
            {
                await DialogService.ShowAlertAsync($"Test mode: {e.Message}", "Error", "OK");
            }
        }
        public async Task GetFavorites()
        {
            try
            {
                IsBusy = true;

                // Replaces the whole list with the database query result. Going through the setter
                // also refreshes ThereAreNoFavorites.
                Results = await DataBase.Instance.GetDBSearchResultsAsync();

            }
            catch (NotConnectedException e)
            {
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
                IsBusy = false;
            }
        }

        /// <summary>
        /// Only the stored row's name and UrlId are handed to the ad service.
        /// </summary>
        async Task ShareLink(DBSearchResult advertisement)
        {
            await adService.ShareAdvertisement(advertisement.Name, advertisement.UrlId);
        }


    }
}
