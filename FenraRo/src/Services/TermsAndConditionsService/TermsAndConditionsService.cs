/*
 * Reads and updates whether a postulant has accepted the data-transfer terms, and fetches the
 * terms document itself. The two postulant calls put the access token and the caller-supplied
 * postulant id in the query string and send the API key under "user_key". The terms document is
 * requested with no token and an empty key.
 */
using System.Threading.Tasks;
using FenraRo.Helpers;
using FenraRo.Models;
using FenraRo.Models.Enums;
using FenraRo.Services.HttpClient;
using FenraRo.Services.SecureStorageService;

namespace FenraRo.Services.TermsAndConditionsService
{
    public class TermsAndConditionsService : ITermsAndConditionsService
    {
        private const string ApiUserKey = "YOUR_API_USER_KEY";

        private readonly IRequestProvider requestProvider;
        private ISecureStorageService secureStorageService;

        public TermsAndConditionsService(IRequestProvider requestProvider, ISecureStorageService secureStorageService)
        {
            this.requestProvider = requestProvider;
            this.secureStorageService = secureStorageService;
        }

        /// <summary>
        /// The server's data-transfer value is cast straight to the enum, so its numbers must match
        /// the enum members. A failed answer or one with no value reads as 0, NotAccepted.
        /// </summary>
        public async Task<TermsAndConditionsAnswerEnum> IsTermsAndConditionsAnswered(string postulantId)
        {
            var token = await secureStorageService.GetAccessToken();
            var url = string.Format("https://api.jobs.example/app/getTransferenciaDatosPostulante?token={0}&idPostulante={1}", token, postulantId);
            var result = await requestProvider.GetAsync<ApiResponse<TermsAndConditionsQueryResponse>>(url, ApiUserKey, null, "user_key");
            var response = result?.ObjectResponse;
            // Every step is null-conditional, so a missing result, payload or results block
            // collapses to null instead of throwing.
            var answer = response?.Results?.TransferenciaDatos;

            return (TermsAndConditionsAnswerEnum)answer.GetValueOrDefault();
        }

        public async Task UpdateTermsAndConditions(string postulantId, bool accepted)
        {
            var token = await secureStorageService.GetAccessToken();
            // The choice is sent as 1 or 0 in the query string.
            var url = string.Format("https://api.jobs.example/app/updateTransferenciaDatosPostulante?token={0}&idPostulante={1}&transferencia_datos={2}", token, postulantId, accepted ? 1 : 0);

            // The response is not inspected; the method completes unless the request provider
            // throws.
            await requestProvider.PostAsync<ApiResponse<TermsAndConditionsUpdateResponse>>(url, null, ApiUserKey, string.Empty, null, "user_key");
        }
        /// <summary>
        /// Needs no token or postulant id, and deserializes the response straight into
        /// TermsAndConditions without the ApiResponse wrapper used by the other calls.
        /// </summary>
        public async Task<TermsAndConditions> GetTermsAndConditions()
        {
            var result = await requestProvider.GetAsync<TermsAndConditions>("https://jobs.example/home/transferencia-datos-terceros-mobile-rest", string.Empty, null, "user_key");

            return result;
        }
    }
}
