/*
 * Fetches an ad's detail and its related ads from the server, and opens the device's share sheet
 * for an ad. Each fetch reads the stored access token first and puts it in the URL query, then
 * passes the user key to the request provider, which appends it as the "user_key" parameter.
 * NotConnectedException and RequestProviderException reach the caller as they are. Any other
 * exception, such as a JSON error while reading the answer, is wrapped in BusinessLogicException
 * with the original kept as the inner exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenraRo.Exceptions;
using FenraRo.Models;
using FenraRo.Services.HttpClient;
using FenraRo.Services.SecureStorageService;
using Xamarin.Essentials;

namespace FenraRo.Services.Ad
{
    public class AdService : IAdService
    {
        private const string ApiUserKey = "YOUR_API_USER_KEY";

        private readonly IRequestProvider requestProvider;
        private ISecureStorageService secureStorageService;

        public AdService(IRequestProvider requestProvider, ISecureStorageService secureStorageService)
        {
            this.requestProvider = requestProvider;
            this.secureStorageService = secureStorageService;
        }

        /// <summary>
        /// Null when the server does not know the ad. With a postulant id the server also records
        /// the ad as seen by that postulant.
        /// </summary>
        public async Task<Models.Ad> GetAdDetail(string urlId, string postulantId)
        {
            try
            {
                // The token is read on every call, so a token stored by a later login is picked up
                // without rebuilding the service.
                var token = await secureStorageService.GetAccessToken();
                var url = string.Format("https://api.jobs.example/app/aviso/detalle?token={0}&urlId={1}&idPostulante={2}", token, urlId, postulantId);
                // A null cancellation token becomes CancellationToken.None in the provider, so
                // this request cannot be cancelled.
                var result = await requestProvider.GetAsync<ApiResponse<ObjectResponse<Models.Ad>>>(url, ApiUserKey, null, "user_key");

                // The null-conditional chain turns a missing body, meta or status into null, which
                // is not "success", so that case also returns null. Because the status is
                // lowercased first, "SUCCESS" passes too.
                if (result?.ResponseMeta?.Status?.ToLowerInvariant() != "success")
                {
                    return null;
                }

                // Status can be "success" while the wrapper or its Response is missing; the result
                // is then null, the same as an unknown ad.
                return result.ObjectResponse?.Response;
            }
            catch (NotConnectedException ex)
            {
                throw ex;
            }
            catch (RequestProviderException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BusinessLogicException(ex.Message, ex);
            }
        }

        public async Task<IList<RelatedAd>> GetRelatedAds(string awId, string areaId, string positionId)
        {
            try
            {
                // Unlike GetAdDetail, no status check is made here: whatever list the body holds
                // is returned.
                var token = await secureStorageService.GetAccessToken();
                var url = string.Format("https://api.jobs.example/app/aviso/relacionados?token={0}&idAnuncioWeb={1}&idArea={2}&idPuesto={3}", token, awId, areaId, positionId);
                var result = await requestProvider.GetAsync<ApiResponse<ListResponse<RelatedAd>>>(url, ApiUserKey, null, "user_key");

                // A missing body or list gives an empty list rather than null, so callers can
                // enumerate the result directly.
                return result?.ObjectResponse?.ObjectList ?? new List<RelatedAd>();
            }
            catch (NotConnectedException ex)
            {
                throw ex;
            }
            catch (RequestProviderException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BusinessLogicException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Opens the device's share sheet with the ad's title and its link on the web site.
        /// </summary>
        public async Task ShareAdvertisement(string title, string id)
        {
            // Title and Text are both the ad's title; the link is the site's "aviso" path followed
            // by the id.
            await Share.RequestAsync(new ShareTextRequest
            {
                Title = title,
                Text = title,
                Uri = string.Format("https://jobs.example/aviso/{0}", id)
            });
        }
    }
}
