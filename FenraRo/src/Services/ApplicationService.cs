/*
 * Wraps the job-application endpoints for the signed-in postulant. Each call reads the postulant
 * id from Settings and the access token from secure storage, puts both in the query string, and
 * sends the request through the request provider with the API key under the "user_key" name.
 * GetApplications lists the applications and fills in each one's time-since-application value
 * before returning them. ApplyToJob posts an application and reports whether the server's status
 * was success. Connection and request-provider errors pass through unchanged, and any other
 * exception is wrapped in a BusinessLogicException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenraRo.Exceptions;
using FenraRo.Helpers;
using FenraRo.Models;
using FenraRo.Services.HttpClient;
using FenraRo.Services.SecureStorageService;

namespace FenraRo.Services
{
    public class ApplicationService : IApplicationService
    {
        private const string ApiUserKey = "YOUR_API_USER_KEY";

        private readonly IRequestProvider requestProvider;
        private ISecureStorageService secureStorageService;

        public ApplicationService(IRequestProvider requestProvider, ISecureStorageService secureStorageService)
        {
            this.requestProvider = requestProvider;
            this.secureStorageService = secureStorageService;
        }

        public async Task<List<JobApplication>> GetApplications()
        {
            try
            {
                var postulantId = Settings.PostulantId;
                var token = await secureStorageService.GetAccessToken();

                var url = string.Format("https://api.jobs.example/app/listarPostulaciones?token={0}&idPostulante={1}", token, postulantId);
                var result = await requestProvider.GetAsync<ApiResponse<ListResponse<JobApplication>>>(url, ApiUserKey, null, "user_key");
                // A missing response, payload or list falls back to an empty list, so this method
                // never returns null.
                var applications = result?.ObjectResponse?.ObjectList ?? new List<JobApplication>();

                foreach (var application in applications)
                {
                    // The derived value is computed once and stored here, so it reflects the
                    // moment the list was fetched, not the moment it is shown.
                    application.TimeSinceApplication = application.GetTimeSinceApplication();
                }

                return applications;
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
                // The two specific catches come first so those exception types escape unwrapped;
                // anything else, such as a deserialization failure, is wrapped with its original
                // message.
                throw new BusinessLogicException(ex.Message, ex);
            }
        }

        public async Task<bool> ApplyToJob(string urlId)
        {
            try
            {
                var postulantId = Settings.PostulantId;
                var token = await secureStorageService.GetAccessToken();
                var url = string.Format("https://api.jobs.example/app/aviso/postular?token={0}&idPostulante={1}&urlId={2}", token, postulantId, urlId);

                // The body argument is null; the token, postulant id and urlId all travel in the
                // query string.
                var response = await requestProvider.PostAsync<ApiResponse<object>>(url, null, ApiUserKey, string.Empty, null, "user_key");

                // The comparison ignores case, so "Success" also counts. A null response, meta or
                // status throws here and is wrapped as BusinessLogicException by the last catch.
                if (response.ResponseMeta.Status.ToLower().Equals("success"))
                {
                    return true;
                }

                return false;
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
    }
}
