/*
 * Declares the asynchronous authentication contract: getting and updating a token, logging in with
 * credentials or Facebook, password-reset requests, and a synchronous logout.
 */
using System.Threading.Tasks;
using FenraRo.Models;

namespace FenraRo.Services.Authentication
{
    public interface IAuthenticationService
	{
        Task<string> GetToken();

        Task UpdateAccessToken(string token);

        Task<Records> Login(string user, string password);

        Task<AuthResponse> LoginWithFacebook();

        void Logout();

        Task<ForgotPasswordResponse> ForgotPassword(string userEmail);

        Task<bool> ForgotPasswordWeb(string userEmail);
    }
}
