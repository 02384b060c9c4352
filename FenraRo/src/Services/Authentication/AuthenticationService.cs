/*
 * Handles the account calls to the server: getting a guest token, logging in with email and
 * password, recovering a password, and logging out. Login posts a form-encoded body and, when it
 * succeeds, stores the returned token through ISecureStorageService as the access token for later
 * requests. Logout only deletes the stored credentials and makes no server call. Only
 * ForgotPassword wraps unexpected exceptions in BusinessLogicException; GetToken and Login let
 * every exception reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenraRo.Exceptions;
using FenraRo.Models;
using FenraRo.Services.HttpClient;
using FenraRo.Services.SecureStorageService;

namespace FenraRo.Services.Authentication
{
    public class AuthenticationService : IAuthenticationService
    {
        private const string ApiUserKey = "YOUR_API_USER_KEY";

        private readonly IRequestProvider requestProvider;
        private ISecureStorageService secureStorageService;

        public AuthenticationService(IRequestProvider requestProvider, ISecureStorageService secureStorageService)
        {
            this.requestProvider = requestProvider;
            this.secureStorageService = secureStorageService;
        }

        /// <summary>
        /// Asks the server for a guest token; the caller stores it.
        /// </summary>
        public async Task<string> GetToken()
        {
            // There is no try/catch here, so NotConnectedException and RequestProviderException go
            // straight to the caller.
            var result = await requestProvider.GetAsync<ApiResponse<AuthResponse>>("https://api.jobs.example/app/token", ApiUserKey, null, "user_key");

            // Null when the answer has no body or no token.
            return result?.ObjectResponse?.Token;
        }

        public async Task UpdateAccessToken(string token)
        {
            await secureStorageService.UpdateAccessToken(token);
        }

        /// <summary>
        /// Wrong credentials give Records with no Postulant. On success the login's token becomes
        /// the access token of later requests.
        /// </summary>
        public async Task<Records> Login(string user, string password)
        {
            var data = new Dictionary<string, string>
            {
                { "email", user },
                { "password", password }
            };

            var result = await requestProvider.IDSPostUrlEncodedAsync<ApiResponse<ObjectResponse<Records>>>("https://api.jobs.example/app/login", data, ApiUserKey);
            // An empty answer becomes a new Records with every member null, which callers read the
            // same way as wrong credentials.
            var records = result?.ObjectResponse?.Response ?? new Records();

            // Both a postulant and a non-empty token are needed. A postulant with an empty token
            // leaves the stored access token unchanged.
            if (records.Postulant != null && !string.IsNullOrEmpty(records.Token))
            {
                await UpdateAccessToken(records.Token);
            }

            return records;
        }

        /// <summary>
        /// There is no Facebook sign-in on this server.
        /// </summary>
        public Task<AuthResponse> LoginWithFacebook()
        {
            // The method is not async, so the exception is thrown at the call itself rather than
            // through a faulted task.
            throw new NotSupportedException("El inicio de sesión con Facebook no está disponible.");
        }

        public void Logout()
        {
            secureStorageService.DeleteCredentials();
        }

        public async Task<ForgotPasswordResponse> ForgotPassword(string userEmail)
        {
            try
            {
                var url = string.Format("https://api.jobs.example/app/recuperarClave?email={0}", Uri.EscapeDataString(userEmail ?? string.Empty));
                // With null data, the body is the serialized JSON text null. The empty header
                // argument means no request-id header is added.
                var result = await requestProvider.PostAsync<ApiResponse<ForgotPasswordResponse>>(url, null, ApiUserKey, string.Empty, null, "user_key");

                return result?.ObjectResponse;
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
        /// True when the server sent the recovery mail.
        /// </summary>
        public async Task<bool> ForgotPasswordWeb(string userEmail)
        {
            var response = await ForgotPassword(userEmail);

            // A null response, from a missing body, counts as not sent.
            return response != null && response.Sent;
        }
    }
}
